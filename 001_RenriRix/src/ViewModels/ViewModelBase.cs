/*
 * Base for view models: it keeps the dispatcher of the owning view and raises PropertyChanged. It
 * can also run a timer that periodically tells bindings to reread every property.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Threading;

namespace RenriRix.ViewModels
{
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        private Timer refreshTimer;

        protected ViewModelBase(Dispatcher dispatcher)
        {
            Dispatcher = dispatcher;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public Dispatcher Dispatcher { get; }

        /// <summary>How often a periodical refresh tells the bindings that every property changed.</summary>
        public static int RefreshIntervalInMilliseconds { get; set; } = 1000;

        public bool EnablePeriodicalRefresh
        {
            get => refreshTimer != null;
            set
            {
                // Returning early on an unchanged value keeps a second timer from being started
                // alongside the first.
                if (value == EnablePeriodicalRefresh)
                    return;
                refreshTimer?.Dispose();
                // The timer fires on a thread-pool thread, so the notification is posted to the
                // dispatcher. A null property name means every property changed. A due time of 0
                // refreshes at once, and the interval is read only when the timer is created.
                refreshTimer = value
                    ? new Timer(_ => Dispatcher.BeginInvoke(() => OnPropertyChanged(null)), null, 0, RefreshIntervalInMilliseconds)
                    : null;
            }
        }

        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
