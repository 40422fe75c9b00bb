// Stand-in for UniRx on System.Reactive: reactive property, collection and dictionary, and the
// operators the game calls. Subscribe comes from System.Reactive's System.ObservableExtensions.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reactive.Subjects;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    public static class Observable
    {
        public static IObservable<T> Merge<T>(params IObservable<T>[] sources) => Rx.Merge(sources);

        public static IObservable<TResult> Select<T, TResult>(this IObservable<T> source, Func<T, TResult> selector) => Rx.Select(source, selector);

        public static IObservable<T> AsObservable<T>(this IObservable<T> source) => Rx.AsObservable(source);
    }

    public interface IReactiveProperty<T> : IObservable<T>
    {
        T Value { get; set; }
    }

    /// <summary>Emits its value on subscribe and on each change.</summary>
    public class ReactiveProperty<T> : IReactiveProperty<T>
    {
        private readonly BehaviorSubject<T> subject;

        public ReactiveProperty(T initialValue = default) => subject = new BehaviorSubject<T>(initialValue);

        public T Value
        {
            get => subject.Value;
            set
            {
                if (!EqualityComparer<T>.Default.Equals(subject.Value, value))
                {
                    subject.OnNext(value);
                }
            }
        }

        public IDisposable Subscribe(IObserver<T> observer) => subject.Subscribe(observer);
    }

    public interface IReactiveCollection<T> : IList<T>
    {
        IObservable<int> ObserveCountChanged();
        IObservable<T> ObserveReplace();
    }

    public class ReactiveCollection<T> : Collection<T>, IReactiveCollection<T>
    {
        private readonly Subject<int> countChanged = new Subject<int>();
        private readonly Subject<T> replace = new Subject<T>();

        public IObservable<int> ObserveCountChanged() => countChanged;

        public IObservable<T> ObserveReplace() => replace;

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            countChanged.OnNext(Count);
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            countChanged.OnNext(Count);
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            countChanged.OnNext(Count);
        }

        protected override void SetItem(int index, T item)
        {
            base.SetItem(index, item);
            replace.OnNext(item);
        }
    }

    public interface IReactiveDictionary<TKey, TValue>
    {
        IObservable<int> ObserveCountChanged();
        IObservable<KeyValuePair<TKey, TValue>> ObserveReplace();
    }

    public class ReactiveDictionary<TKey, TValue> : IReactiveDictionary<TKey, TValue>
    {
        private readonly Dictionary<TKey, TValue> items = new Dictionary<TKey, TValue>();
        private readonly Subject<int> countChanged = new Subject<int>();
        private readonly Subject<KeyValuePair<TKey, TValue>> replace = new Subject<KeyValuePair<TKey, TValue>>();

        /// <summary>Setting a present key is a replace; a new key changes the count.</summary>
        public TValue this[TKey key]
        {
            set
            {
                var present = items.ContainsKey(key);
                items[key] = value;
                if (present)
                {
                    replace.OnNext(new KeyValuePair<TKey, TValue>(key, value));
                }
                else
                {
                    countChanged.OnNext(items.Count);
                }
            }
        }

        public bool Remove(TKey key)
        {
            var removed = items.Remove(key);
            if (removed)
            {
                countChanged.OnNext(items.Count);
            }
            return removed;
        }

        public IObservable<int> ObserveCountChanged() => countChanged;

        public IObservable<KeyValuePair<TKey, TValue>> ObserveReplace() => replace;
    }
}
