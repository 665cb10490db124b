/*
 * Event data carrying a WPF page and its string key, both set once in the constructor and
 * read-only afterwards.
 */
using System;
using System.Windows.Controls;

namespace RenriRix.Events
{
    public class ViewAddedEventArgs : EventArgs
    {
        public ViewAddedEventArgs(string key, Page view)
        {
            Key = key;
            View = view;
        }

        public string Key { get; }
        public Page View { get; }
    }
}
