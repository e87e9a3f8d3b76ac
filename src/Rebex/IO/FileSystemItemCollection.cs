using System;
using System.Collections;
using System.Collections.Generic;

namespace Rebex.IO
{
	/// <summary>
	/// An ordered collection of <see cref="FileSystemItem"/> objects. Adding, inserting, removing
	/// and clearing go through the virtual members, so a derived collection sees every change.
	/// </summary>
	public class FileSystemItemCollection : IEnumerable<FileSystemItem>
	{
		private readonly List<FileSystemItem> items = new List<FileSystemItem>();

		/// <summary>
		/// Throws when the item cannot be held by this collection; every item can by default.
		/// </summary>
		protected virtual void CheckItem(FileSystemItem item)
		{
		}

		public int Count
		{
			get { return items.Count; }
		}

		public virtual void Add(FileSystemItem item)
		{
			if (item == null)
				throw new ArgumentNullException("item");
			CheckItem(item);
			items.Add(item);
		}

		public void AddRange(IEnumerable<FileSystemItem> collection)
		{
			if (collection == null)
				throw new ArgumentNullException("collection");
			foreach (FileSystemItem item in collection)
				Add(item);
		}

		internal virtual void InsertItem(int index, FileSystemItem item)
		{
			if (item == null)
				throw new ArgumentNullException("item");
			CheckItem(item);
			items.Insert(index, item);
		}

		public bool Contains(FileSystemItem item)
		{
			return items.Contains(item);
		}

		/// <summary>
		/// Tells whether an item with the given path is held.
		/// </summary>
		public virtual bool Contains(string path)
		{
			return this[path] != null;
		}

		public void CopyTo(FileSystemItem[] array, int arrayIndex)
		{
			items.CopyTo(array, arrayIndex);
		}

		public virtual bool Remove(FileSystemItem item)
		{
			return items.Remove(item);
		}

		public void Clear()
		{
			while (items.Count > 0)
				Remove(items[items.Count - 1]);
		}

		public IEnumerator<FileSystemItem> GetEnumerator()
		{
			return items.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return items.GetEnumerator();
		}

		public FileSystemItem this[int index]
		{
			get { return items[index]; }
		}

		/// <summary>
		/// Gets the first item with the given path, or null when none has it.
		/// </summary>
		public FileSystemItem this[string path]
		{
			get
			{
				foreach (FileSystemItem item in items)
				{
					if (item.Path == path)
						return item;
				}
				return null;
			}
		}
	}
}
