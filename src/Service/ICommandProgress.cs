/*
 * Declares progress for a command, with property-change notification, cancellation, status and a
 * result object, then layers child progress entries and overall totals on top.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace GurLoader.Service
{
    public interface ICommandProgress : INotifyPropertyChanged
    {
        bool IsCancelled { get; set; }
        string ContentDescription { get; set; }
        Command Command { get; }
        bool IsComplete { get; }
        int ProgressPercentage { get; set; }
        string Status { get; set; }
        object Result { get; set; }
    }

    public interface ICommandProgressEx : ICommandProgress
    {
        /// <summary>
        /// Being an ObservableCollection, Children raises collection-change notifications when
        /// entries are added or removed.
        /// </summary>
        ObservableCollection<CommandProgress> Children {get;}
        void AddChild(CommandProgress progress);
        void RemoveChild(CommandProgress progress);
    }

    public interface IDelegatingCommandProgress : ICommandProgressEx
    {
        int TotalProgressPercentage { get; set; }

        bool IsTotalProgressComplete { get; }
    }
}
