/*
 * Turns reactive collections, dictionaries and properties into one stream that emits the source
 * object itself on each change. Subscribers therefore re-read its current state instead of
 * handling change details.
 */
using System;
using UniRx;

namespace MelvoRio.CantWaitToLearn.Utils
{
   public static class UniRxExtensions
   {
      // пробрасываем события изменения коллекции в поток событий при любых изменениях с ней

      public static IObservable<object> ObserveAnyChange<T>(this IReactiveCollection<T> collection)
      {
         // Only count changes and item replacements are merged; adds and removes reach subscribers
         // through the count change.
         return Observable.Merge(
            collection.ObserveCountChanged().Select(_ => collection),
            collection.ObserveReplace().Select(_ => collection)
         );
      }
      
      public static IObservable<object> ObserveAnyChange<TKey, TValue>(
         this IReactiveDictionary<TKey, TValue> dictionary)
      {
         return Observable.Merge(
            dictionary.ObserveCountChanged().Select(_ => dictionary),
            dictionary.ObserveReplace().Select(_ => dictionary)
         );
      }

      public static IObservable<object> ObserveAnyChange<T>(this IReactiveProperty<T> property)
      {
         return property.AsObservable().Select(_ => property);
      }
   }
}
