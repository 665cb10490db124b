/*
 * Keeps a registry of pages by key and drives a NavigationService with them. Navigate looks a page
 * up, optionally wipes the back history and navigates on the dispatcher thread. The Navigating and
 * Navigated handlers call the INavigationContentView hooks on the page being left and the page
 * being shown. The Navigated handler also resyncs ActiveView and ActiveViewKey from the
 * navigator's content, then refreshes the page's view model and this one. A flag set under a
 * monitor makes Navigate and NavigateForward return false instead of starting an overlapping
 * navigation. With no navigator, the navigation methods return false and history clearing does
 * nothing.
 */
using RenriRix.Events;
using RenriRix.Handlers;
using RenriRix.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Windows.Threading;

namespace RenriRix.ViewModels
{
    public abstract class ViewModelWithNavigationBase : ViewModelBase
    {
        #region Delegates

        #region OnViewAddedHandler
        public delegate void OnViewAddedHandler(object sender, ViewAddedEventArgs args);
        #endregion OnViewAddedHandler

        #endregion Delegates

        #region Protected members

        /// <summary>
        /// True if the navigator has entries in its back history.
        /// </summary>
        protected bool CanGoBack
        {
            get { return Navigator?.CanGoBack ?? false; }
        }
        /// <summary>
        /// Pages by key. SetOrAddView and SetView both replace any existing entry for the same key.
        /// </summary>
        protected Dictionary<string, Page> ViewDictionary { get; }
        #endregion Protected members

        #region Navigation state

        public NavigationService Navigator { get; }

        public Page ActiveView { get; private set; }

        public string ActiveViewKey { get; private set; }

        /// <summary>
        /// False keeps no back history: it is cleared on each navigation.
        /// </summary>
        public bool AllowBackwardNavigation { get; private set; }

        #endregion Navigation state

        #region Constructor

        /// <summary>
        /// Instantiate the View model with navigation
        /// </summary>
        /// <param name="dispatcher"></param>
        /// <param name="navigator"></param>
        public ViewModelWithNavigationBase(Dispatcher dispatcher, NavigationService navigator) : base(dispatcher)
        {
            navigationLock = new object();
            ViewDictionary = new Dictionary<string, Page>();

            Navigator = navigator;

            if (Navigator != null)
            {
                Navigator.Navigating += NavigatorOnNavigating;
                Navigator.Navigated += NavigatorOnNavigated;
            }
        }
        #endregion Constructor
        #region Public members

        /// <summary>
        /// Adds/Replaces view for specific key
        /// </summary>
        /// <param name="key"></param>
        /// <param name="view"></param>
        public virtual void SetOrAddView(string key, Page view)
        {
            ViewDictionary[key] = view;
            // Only SetOrAddView raises ViewAdded and refreshes bindings. SetView at the same key
            // does neither.
            InvokeOnViewAdded(key, view);
            OnPropertyChanged(null);
        }
        /// <summary>
        /// Returns view for specific key or null if there is none
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public Page GetView(string key)
        {
            return ViewDictionary.TryGetValue(key, out var value) ? value : null;
        }

        /// <summary>
        /// Replaces Page with specific key
        /// </summary>
        /// <param name="key"></param>
        /// <param name="view"></param>
        public void SetView(string key, Page view)
        {
            // Replacing the active page here does not navigate, so the old page stays displayed
            // and remains ActiveView.
            ViewDictionary[key] = view;
        }

        /// <summary>
        /// A flag rather than a held lock: it tells the caller whether it became the navigation
        /// owner, and only that caller frees it. It is refused when there is no navigator or when
        /// another navigation holds the flag.
        /// </summary>
        private bool GetNavigationLock()
        {
            if (Navigator == null)
                return false;

            lock (navigationLock)
            {
                if (isNavigating)
                    return false;

                isNavigating = true;
                return true;
            }
        }

        private void FreeNavigationLock()
        {
            lock (navigationLock)
            {
                isNavigating = false;
            }
        }

        public virtual bool Navigate(string key, bool allowBackwardNavigation = false, bool addToNavigationHistory = true)
        {
            // A second call while one is running returns false instead of waiting.
            bool isNavigationLockedHere = GetNavigationLock();
            if (!isNavigationLockedHere)
                return false;

            try
            {
                if (ViewDictionary.TryGetValue(key, out Page view))
                {
                    // Invoke runs synchronously on the dispatcher thread, so the flag stays set
                    // until the navigation call and the property updates there have finished.
                    Dispatcher.Invoke(() =>
                    {
                        AllowBackwardNavigation = allowBackwardNavigation;

                        // This removes entries already in history. The page being left can still
                        // be recorded by this navigation, and NavigatorOnNavigated clears it
                        // again.
                        if (!AllowBackwardNavigation)
                            ClearNavigationHistory();

                        Navigator.StopLoading();

                        // The Navigating handler still sees the page being left as ActiveView.
                        Navigator.Navigate(view);
                        // Set here for callers that read them right after Navigate.
                        // NavigatorOnNavigated recomputes both from the navigator's content.
                        ActiveViewKey = key;
                        ActiveView = view;

                        OnPropertyChanged(null);
                    });
                    return true;
                }

                // An unknown key navigates nowhere and returns false.
                return false;
            }
            finally
            {
                if (isNavigationLockedHere)
                    FreeNavigationLock();
            }
        }

        public bool NavigateBackward()
        {
            // Possible only when the last Navigate call allowed back history.
            if (!AllowBackwardNavigation)
                return false;

            bool isNavigationLockedHere = GetNavigationLock();
            try
            {
                //Navigator cannot be used:
                if (Navigator == null)
                    return false;

                if (Navigator.CanGoBack)
                {
                    Navigator.GoBack();
                    return true;
                }
                return false;
            }
            finally
            {
                if (isNavigationLockedHere)
                    FreeNavigationLock();
            }
        }

        public bool NavigateForward()
        {
            bool isNavigationLockedHere = GetNavigationLock();
            try
            {
                //Navigator cannot be used:
                if (Navigator == null)
                    return false;

                if (Navigator.CanGoForward)
                {
                    Navigator.GoForward();
                    return true;
                }

                return false;
            }
            finally
            {
                if (isNavigationLockedHere)
                    FreeNavigationLock();
            }
        }

        private void UpdateActiveViewProperties()
        {
            // Content that is not a Page leaves ActiveView null.
            var currentPage = Navigator.Content as Page;
            // A page that SetView replaced can still come back from the history; it stays the
            // active view, with no key.
            var p = ViewDictionary.FirstOrDefault(kvp => kvp.Value == currentPage);
            ActiveView = currentPage;
            // If one page is stored under two keys, the first dictionary match supplies the key.
            ActiveViewKey = p.Key;
        }

        private void TryNotifyActiveViewModel()
        {
            try
            {
                // A null ActiveView makes this throw; the exception is logged rather than
                // propagated.
                var viewModel = ((FrameworkElement)ActiveView).DataContext as ViewModelBase;
                viewModel?.OnPropertyChanged(null);
            }
            catch (Exception ex)
            {
                ex.LogError();
            }
        }

        public void ClearNavigationHistory()
        {
            if (Navigator == null)
                return;

            // Removes entries one at a time until the navigator reports no back history.
            while (Navigator.CanGoBack)
                Navigator.RemoveBackEntry();
        }
        #endregion Public members
        #region Private members

        private readonly object navigationLock;
        private bool isNavigating;

        /// <summary>
        /// Exceptions from the page's hook are logged so they do not propagate into the navigation
        /// service.
        /// </summary>
        private void NavigatorOnNavigating(object sender, NavigatingCancelEventArgs navigatingCancelEventArgs)
        {
            if (ActiveView is INavigationContentView currentPage)
            {
                try
                {
                    currentPage.OnNavigating();
                }
                catch (Exception ex)
                {
                    ex.LogError();
                }
            }
        }

        /// <summary>
        /// ActiveView is resynced first, so the history check, the page hook and the view-model
        /// refresh all act on the page just shown.
        /// </summary>
        private void NavigatorOnNavigated(object sender, NavigationEventArgs navigationEventArgs)
        {
            //Update ActiveView props
            UpdateActiveViewProperties();

            //Clear navigation history if needed
            if (!AllowBackwardNavigation)
                ClearNavigationHistory();

            //Call Navigated on the navigated content
            if (ActiveView is INavigationContentView currentPage)
            {
                try
                {
                    currentPage.OnNavigated();
                }
                catch (Exception ex)
                {
                    ex.LogError();
                }
            }

            //Notify active view model
            TryNotifyActiveViewModel();

            //Update all props
            OnPropertyChanged(null);
        }

        #endregion Private members

        #region Events

        /// <summary>
        /// Private backing delegate. ViewAdded wraps it so that InvokeOnViewAdded can check for
        /// subscribers and call it directly.
        /// </summary>
        private event OnViewAddedHandler _ViewAdded;

        public event OnViewAddedHandler ViewAdded
        {
            add
            {
                _ViewAdded += value;
            }
            remove
            {
                _ViewAdded -= value;
            }
        }

        private void InvokeOnViewAdded(string key, Page view)
        {
            if (_ViewAdded != null)
            {
                var args = new ViewAddedEventArgs(key, view);
                _ViewAdded(this, args);
            }
        }

        #endregion Events
    }
}
