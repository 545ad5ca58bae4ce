/*
 * Streams a full list of T as an observable, filters a given list by query text, and groups items
 * under string keys.
 */
using System.Collections.Generic;
using MelriTix.Core.ViewModels;
using System.Reactive;
using System;

namespace MelriTix.Core.Data
{
	public interface IDataService<T> where T:class
	{
		IObservable<IEnumerable<T>> GetFullList();
		IEnumerable<T> QueryList(IEnumerable<T> list, string query);
		IEnumerable<ItemPickerListGrouping<string, T>> GroupListAsync (List<T> items);
	}
}
