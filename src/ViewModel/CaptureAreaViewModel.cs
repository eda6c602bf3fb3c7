using System;
using System.ComponentModel;
using System.Windows;
using GurLoader.Util;

namespace GurLoader.ViewModel
{
    /// <summary>
    /// View model for the capture area window: a drag draws the selection, releasing chooses it
    /// and Escape cancels; both ask the window to close.
    /// </summary>
    public class CaptureAreaViewModel : INotifyPropertyChanged
    {
        private static readonly PropertyChangedEventArgs selectionAreaChangeArgs = ObservableHelper.CreateArgs<CaptureAreaViewModel>(x => x.SelectionArea);

        private Point? selectionStart;
        private Rect selectionArea;

        public event EventHandler RequestClose;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The dragged rectangle, relative to the window's top left corner.
        /// </summary>
        public Rect SelectionArea
        {
            get { return selectionArea; }
            private set
            {
                selectionArea = value;
                PropertyChanged?.Invoke(this, selectionAreaChangeArgs);
            }
        }

        /// <summary>
        /// True once a drag ended on an area that is not empty.
        /// </summary>
        public bool IsAreaChosen { get; private set; }

        public void StartSelection(Point point)
        {
            selectionStart = point;
            SelectionArea = new Rect(point, point);
        }

        public void UpdateSelection(Point point)
        {
            if (selectionStart.HasValue)
            {
                SelectionArea = new Rect(selectionStart.Value, point);
            }
        }

        public void EndSelection(Point point)
        {
            UpdateSelection(point);
            IsAreaChosen = selectionStart.HasValue && SelectionArea.Width > 0 && SelectionArea.Height > 0;
            RequestClose?.Invoke(this, EventArgs.Empty);
        }

        public void CancelSelection()
        {
            IsAreaChosen = false;
            RequestClose?.Invoke(this, EventArgs.Empty);
        }
    }
}
