/*
 * Builds ArrayList and Hashtable copies of non-generic collections by enumerating them item by
 * item and disposing each enumerator that supports it.
 */
using System;
using System.Collections;

namespace Engine
{
	public class CollectionUtils
	{
		/// <summary>
		/// When one argument is null the other is returned as is, not copied; when both are null
		/// the result is null. Otherwise e1's items come before e2's, so [1, 2] and [3] give [1, 2,
		/// 3].
		/// </summary>
		public static ICollection Concat(ICollection e1, ICollection e2)
		{
			if (e1 != null)
			{
				if (e2 != null)
				{
					ArrayList arrayList = new ArrayList();
					IEnumerator enumerator = e1.GetEnumerator();
					try
					{
						while (enumerator.MoveNext())
						{
							object current = enumerator.Current;
							arrayList.Add(current);
						}
					}
					finally
					{
						IDisposable disposable = enumerator as IDisposable;
						if (disposable != null)
						{
							disposable.Dispose();
						}
					}
					IEnumerator enumerator2 = e2.GetEnumerator();
					try
					{
						while (enumerator2.MoveNext())
						{
							object current2 = enumerator2.Current;
							arrayList.Add(current2);
						}
					}
					finally
					{
						IDisposable disposable2 = enumerator2 as IDisposable;
						if (disposable2 != null)
						{
							disposable2.Dispose();
						}
					}
					return arrayList;
				}
				return e1;
			}
			return e2;
		}

		/// <summary>
		/// Copies the elements of c into a new ArrayList.
		/// </summary>
		public static ArrayList Copy(ICollection c)
		{
			ArrayList arrayList = new ArrayList();
			// A null c throws here, because GetEnumerator is called on it without a check.
			IEnumerator enumerator = c.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					object current = enumerator.Current;
					arrayList.Add(current);
				}
			}
			finally
			{
				IDisposable disposable = enumerator as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
			return arrayList;
		}

		/// <summary>
		/// Copies the keys and values of d into a new Hashtable.
		/// </summary>
		public static Hashtable CopyDict(IDictionary d)
		{
			var keys = d.Keys;
			// The table is sized to the key count, and each key is looked up again in d to copy
			// its value.
			var hashtable = new Hashtable(keys.Count);

			IEnumerator enumerator = keys.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					var current = enumerator.Current;
					hashtable[current] = d[current];
				}
			}
			finally
			{
				IDisposable disposable = enumerator as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
			return hashtable;
		}
	}
}
