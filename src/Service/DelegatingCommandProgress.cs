/*
 * Aggregates child progress items: TotalProgressPercentage is the share of children marked
 * complete. The constructors subscribe to the child collection and to each child's
 * PropertyChanged, so a child's ProgressPercentage change raises a notification for the total. The
 * object's own handler then latches IsTotalProgressComplete once that total equals 100. Children
 * added later are subscribed, and removed ones unsubscribed, as the collection reports them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using GurLoader.Util;

namespace GurLoader.Service
{
    public class DelegatingCommandProgress :CommandProgressEx , IDelegatingCommandProgress
    {
        private static readonly PropertyChangedEventArgs totalProgressPercentageChangeArgs =
            ObservableHelper.CreateArgs<DelegatingCommandProgress>(x => x.TotalProgressPercentage);
        private static readonly PropertyChangedEventArgs totalProgressCompleteChangeArgs =
            ObservableHelper.CreateArgs<DelegatingCommandProgress>(x => x.IsTotalProgressComplete);

        /// <summary>
        /// Starts with Command.None, int.MaxValue as percentage and no children. It subscribes none
        /// of the handlers the other two constructors attach.
        /// </summary>
        public DelegatingCommandProgress(IDispatcher dispatcher)
            : base(Command.None, int.MaxValue, string.Empty, new List<CommandProgress>(), dispatcher)
        {
        }

        public DelegatingCommandProgress(Command command, int progressPercentage, string status,
            List<CommandProgress> children, IDispatcher dispatcher)
            : base(command, progressPercentage, status, children, dispatcher)
        {
            // Existing children are hooked here. Ones that arrive later are hooked by
            // OnChildrenCollectionChanged.
            Children.CollectionChanged += OnChildrenCollectionChanged;
            foreach (var child in Children)
            {
                child.PropertyChanged += OnChildPropertyChanged;
            }
            PropertyChanged += OnPropertyChanged;
        }

        /// <summary>
        /// When a total notification finds the total at 100, completion is latched. Nothing here
        /// ever sets it back to false.
        /// </summary>
        void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("TotalProgressPercentage"))
            {
                if (TotalProgressPercentage == 100)
                {
                    IsTotalProgressComplete = true;
                }
            }
        }

        public DelegatingCommandProgress(Command command, int progressPercentage, string status, IDispatcher dispatcher)
            : base(command, progressPercentage, status, new List<CommandProgress>(), dispatcher)
        {
            Children.CollectionChanged += OnChildrenCollectionChanged;
            PropertyChanged += OnPropertyChanged;
        }


        public int TotalProgressPercentage
        {
            get
            {
                int total = 0;
                lock (_lock)
                {
                    var numberOfCompletedChildTasks = 0;
                    foreach (var child in Children)
                    {
                        if (child.IsComplete)
                        {
                            numberOfCompletedChildTasks++;
                        }
                    }
                    // Counts complete children and truncates the share. With 2 of 3 complete,
                    // (2/3)*100 is 66.67, cast to 66, so only all children complete gives 100.
                    total = (int)(((double)numberOfCompletedChildTasks / Children.Count) * 100);
                }
                
                return total;
            }
            // The total is derived from the children on every read, so setting it throws
            // InvalidOperationException.
            set { throw new InvalidOperationException(); }
        }


        /// <summary>
        /// Relays a child's ProgressPercentage change as a change of TotalProgressPercentage. No
        /// other child property is relayed.
        /// </summary>
        private void OnChildPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("ProgressPercentage"))
            {
                NotifyPropertyChanged(totalProgressPercentageChangeArgs);
            }
        }

        private void OnChildrenCollectionChanged(object sender,
            System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Remove are handled. Other actions, such as Replace or Reset, leave
            // subscriptions as they are.
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    foreach (CommandProgress newCommandProgressItem in e.NewItems)
                    {
                        newCommandProgressItem.PropertyChanged += OnChildPropertyChanged;
                    }
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    foreach (CommandProgress oldCommandProgressItem in e.OldItems)
                    {
                        oldCommandProgressItem.PropertyChanged -= OnChildPropertyChanged;
                    }
                    break;
            }
        }

        public bool IsTotalProgressComplete { get { return _isTotalProgressComplete; }
            set
            {
                // The notification is raised only when the value actually changes.
                if (_isTotalProgressComplete != value)
                {
                    _isTotalProgressComplete = value;
                    NotifyPropertyChanged(totalProgressCompleteChangeArgs);
                }
            }
        }

        /// <summary>
        /// Completion follows IsTotalProgressComplete rather than the base state. A parent
        /// aggregate therefore counts this one complete only when all of its own children are.
        /// </summary>
        public override bool IsComplete { get { return IsTotalProgressComplete; } }
        private bool _isTotalProgressComplete = false;
    }
}
