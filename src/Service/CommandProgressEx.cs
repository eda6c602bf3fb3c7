/*
 * Extends CommandProgress with child progress items kept in an ObservableCollection. Adds and
 * removes run through the injected dispatcher, so they happen on that dispatcher's thread. Each
 * change is also made under a lock that subclasses share when they read the children from other
 * threads.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Threading;

namespace GurLoader.Service
{
    public class CommandProgressEx : CommandProgress, ICommandProgressEx
    {
        protected IDispatcher Dispatcher { get; private set; }
        // Guards Children, so a count over it on a worker thread never meets an add or remove.
        protected readonly object _lock = new object();

        public CommandProgressEx(Command command, int progressPercentage, string status, List<CommandProgress> children, IDispatcher dispatcher) : base(command, progressPercentage, status)
        {
            if (dispatcher == null) throw new ArgumentNullException("dispatcher");
            if (children == null) throw new ArgumentNullException("children");
            Dispatcher = dispatcher;
            // The given list is copied into a new ObservableCollection, so later changes to the
            // caller's list are not seen here.
            Children = new ObservableCollection<CommandProgress>(children);
        }

        public ObservableCollection<CommandProgress> Children { get; private set; }
        public void AddChild(CommandProgress progress)
        {
            if (progress == null) return;
            Dispatcher.Invoke((Action<CommandProgress>) (obj => { lock (_lock) Children.Add(obj); }), DispatcherPriority.Normal, progress);
        }

        public void RemoveChild(CommandProgress progress)
        {
            if (progress == null) return;
            Dispatcher.Invoke((Action<CommandProgress>) (obj => { lock (_lock) Children.Remove(obj); }), DispatcherPriority.Normal, progress);
        }
    }
}
