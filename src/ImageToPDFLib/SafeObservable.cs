using System;
using System.Collections.ObjectModel;
using System.Windows.Threading;

namespace ImageToPDFLib
{
    /// <summary>
    /// An ObservableCollection that may be changed from any thread: a change made off the thread
    /// that created it runs on that thread's dispatcher, where the bound views live.
    /// </summary>
    public class SafeObservable<T> : ObservableCollection<T>
    {
        private readonly Dispatcher _dispatcher = Dispatcher.CurrentDispatcher;

        public void DoAdd(T item)
        {
            Add(item);
        }

        protected override void InsertItem(int index, T item)
        {
            OnOwnerThread(() => base.InsertItem(index, item));
        }

        protected override void RemoveItem(int index)
        {
            OnOwnerThread(() => base.RemoveItem(index));
        }

        protected override void SetItem(int index, T item)
        {
            OnOwnerThread(() => base.SetItem(index, item));
        }

        protected override void MoveItem(int oldIndex, int newIndex)
        {
            OnOwnerThread(() => base.MoveItem(oldIndex, newIndex));
        }

        protected override void ClearItems()
        {
            OnOwnerThread(() => base.ClearItems());
        }

        private void OnOwnerThread(Action change)
        {
            if (_dispatcher.CheckAccess())
            {
                change();
            }
            else
            {
                _dispatcher.Invoke(change);
            }
        }
    }
}
