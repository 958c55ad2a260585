using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DD = System.Object;
using dcp210L;
using System.Data;
using System.Data.Common;

namespace System.Data.CData.Access
{
	/// <summary>
	/// 	Represents a collection of <see cref="System.Data.CData.Access.AccessParameter"/> objects associated with a <see cref="AccessCommand"/>, and their respective mappings to <see cref="DataSet"/> columns.
	/// </summary>
	public class AccessParameterCollection : DbParameterCollection
	{
		/// <summary>
		/// Keyed by ParameterName, so two parameters with the same name cannot both be added; the
		/// second Add throws.
		/// </summary>
		sealed class MyCollection : KeyedCollection<string, AccessParameter>
		{
			protected override string GetKeyForItem(AccessParameter item)
			{
				// The key is read when an item is added; renaming a parameter afterwards does not
				// update the lookup key.
				return item.ParameterName;
			}
		}

		KeyedCollection<string, AccessParameter> _parameters = new MyCollection();

		/// <summary>
		/// 	Gets the number of <see cref="System.Data.CData.Access.AccessParameter"/> objects in the collection.
		/// </summary>
		public override int Count { get { return (_parameters.Count); } }

		/// <summary>
		///    Gets a value indicating whether the <see cref="DbParameter"></see> collection has a fixed size.
		/// </summary>
		public override bool IsFixedSize { get { return (false); } }

		/// <summary>
		///    Gets a value indicating whether the <strong>DbParameterCollection</strong> is read-only.
		/// </summary>
		public override bool IsReadOnly { get { return (false); } }

		/// <summary>
		///    Gets a value indicating whether access to the <see cref="DbParameter"></see> collection is synchronized from multiple threads.
		/// </summary>
		public override bool IsSynchronized { get { return (false); } }

		/// <summary>
		///    Gets an object that can be used to synchronize access to the <strong>DbParameterCollection</strong>.
		/// </summary>
		public override object SyncRoot { get { return (null); } }

		/// <summary>
		/// 	Gets the <see cref="System.Data.CData.Access.AccessParameter"/> with the specified name.
		/// </summary>
		public AccessParameter this[string name] { get { return ((AccessParameter)GetParameter(name)); } set { SetParameter(name, value); } }

		/// <summary>
		/// 	Gets the <see cref="System.Data.CData.Access.AccessParameter"/> at the specified index.
		/// </summary>
		public AccessParameter this[int index] { get { return ((AccessParameter)GetParameter(index)); } set { SetParameter(index, value); } }

		/// <summary>
		/// 	Adds the specified <see cref="AccessParameter"/> object to the <see cref="AccessParameterCollection"/>.
		/// </summary>
		/// <returns>The index of the <see cref="AccessParameter"/> object in the collection. </returns>
		/// <param name="accessParameter">The <see cref="AccessParameter"/> to add to the collection.</param>
		public override int Add(Object accessParameter)
		{
			// Any object that is not a AccessParameter fails this cast with
			// InvalidCastException.
			var parm = (AccessParameter)accessParameter;
			
			_parameters.Add(parm);
			// Items are only appended, so the new one is always at the last index.
			return (Count - 1);
		}

		/// <summary>
		/// 	Adds a value to the end of the <see cref="AccessParameterCollection"/>.
		/// </summary>
		/// <returns>A <see cref="AccessParameter"/> representing the new Parameter. </returns>
		public AccessParameter Add(string name)
		{
			// The cast to object picks the name/value constructor rather than the name/DbType one.
			var value = new AccessParameter(name, (System.Object)null);
			Add(value);
			return (value);
		}

		/// <summary>
		/// 	Adds a value to the end of the <see cref="AccessParameterCollection"/>.
		/// </summary>
		/// <returns>A <see cref="AccessParameter"/> representing the new Parameter. </returns>
		public AccessParameter Add(string name, string sourceColumn)
		{
			var value = new AccessParameter(name, DbType.Object, sourceColumn);
			Add(value);
			return (value);
		}

		/// <summary>
		/// 	Adds a value to the end of the <see cref="AccessParameterCollection"/>.
		/// </summary>
		/// <returns>A <see cref="AccessParameter"/> representing the new Parameter. </returns>
		public AccessParameter Add(string name, object value)
		{
			var parm = new AccessParameter(name, value);
			Add(parm);
			return (parm);
		}

		
		/// <summary>
		/// 	Adds a value to the end of the <see cref="AccessParameterCollection"/>.
		/// </summary>
		/// <returns>A <see cref="AccessParameter"/> representing the new Parameter. </returns>
		public AccessParameter AddWithValue(string name, object value)
		{
			var parm = new AccessParameter(name, value);
			Add(parm);
			return (parm);
		}

		/// <summary>
		/// 	Adds a value to the end of the <see cref="AccessParameterCollection"/>.
		/// </summary>
		/// <returns>A <see cref="AccessParameter"/> representing the new Parameter. </returns>
		public AccessParameter Add(string name, DbType dbType)
		{
			var parm = new AccessParameter(name, dbType);
			Add(parm);
			return (parm);
		}

		/// <summary>
		/// 	Adds a value to the end of the <see cref="AccessParameterCollection"/>.
		/// </summary>
		/// <returns>A <see cref="AccessParameter"/> representing the new Parameter. </returns>
		public AccessParameter Add(string name, DbType dbType, int size)
		{
			var parm = new AccessParameter(name, dbType, size);
			Add(parm);
			return (parm);
		}

		/// <summary>
		/// 	Adds a value to the end of the <see cref="AccessParameterCollection"/>.
		/// </summary>
		/// <returns>A <see cref="AccessParameter"/> representing the new Parameter. </returns>
		public AccessParameter Add(string name, DbType dbType, int size, string sourceColumn)
		{
			var parm = new AccessParameter(name, dbType, size, sourceColumn);
			Add(parm);
			return (parm);
		}

		/// <summary>
		/// 	Adds an array of items with the specified values to the end of the <see cref="AccessParameterCollection"/>.
		/// </summary>
		/// <param name="values">An array values of type <see cref="AccessParameter"/> to add to the collection.</param>
		public override void AddRange (System.Array values)
		{
			// Each element must be a AccessParameter; a duplicate name stops the loop
			// partway, leaving earlier items added.
			foreach (AccessParameter parm in values)
				_parameters.Add (parm);
		}

		/// <summary>
		/// 	Clears the collection of any parameters. 
		/// </summary>
		public override void Clear ()
		{
			_parameters.Clear ();
		}

		/// <summary>
		/// 	Checks to see if the <see cref="AccessParameterCollection"/> contains the <see cref="AccessParameter"/> value.
		/// </summary>
		/// <returns>True if the value exists in the collection; False otherwise.</returns>
		/// <param name="value">The value of the parameter to check for.</param>
		public override bool Contains (string value)
		{
			// Looks up by name through the key, not by value.
			return (_parameters.Contains (value));
		}

		/// <summary>
		/// 	Checks to see if the <see cref="AccessParameterCollection"/> contains the <see cref="AccessParameter"/> value.
		/// </summary>
		/// <returns>True if the value exists in the collection; False otherwise.</returns>
		/// <param name="value">The <see cref="AccessParameter"/> to look for in the collection.</param>
		public override bool Contains (object value)
		{
			// Compares by reference, so an equal but different parameter instance is not found.
			foreach (var parm in _parameters)
				if (value == parm)
					return (true);

			return (false);
		}

		/// <summary>
		/// 	Copies all the elements of the current <see cref="AccessParameterCollection"/> to the specified one-dimensional <see cref="Array"/> starting at the specified destination Array index.
		/// </summary>
		/// <param name="array">The one-dimensional <see cref="Array"/> that is the destination of the elements copied from <see cref="AccessParameterCollection"/>.The <see cref="Array"/> must have zero-based indexing.</param>
		/// <param name="index">The zero-based index in array at which copying begins. </param>
		public override void CopyTo (Array array, int index)
		{
			// Copies items in order, placing item ii at position ii + index.
			for (var ii = 0; (ii < Count) && (ii < (index + array.Length)); ii++)
				array.SetValue (this [ii], (ii + index));
		}

		/// <summary>
		/// 	Exposes the System.Collections.IEnumerable.GetEnumerator() method, which supports a simple iteration over a collection by a .NET Framework data provider.
		/// </summary>
		/// <returns>An <see cref="IEnumerator"/> that can be used to iterate through the collection.</returns>
		public override IEnumerator GetEnumerator ()
		{
			return (_parameters.GetEnumerator ());
		}

		/// <summary>
		/// 	Gets the specified <see cref="DbParameter">DbParameter</see> from the collection, using the parameter name.
		/// </summary>
		/// <returns>A reference to the parameter with the specified name, if found; otherwise, a null reference (Nothing in Visual Basic .NET).</returns>
		/// <param name="parameterName">The name of the <see cref="AccessParameter"/> to retrieve.</param>
		protected override DbParameter GetParameter (string parameterName)
		{
			// The keyed indexer throws KeyNotFoundException for an unknown name rather than
			// returning null.
			return _parameters [parameterName];
		}

		/// <summary>
		/// 	Gets the specified <see cref="DbParameter">DbParameter</see> from the collection, using the parameter name.
		/// </summary>
		/// <returns>A reference to the parameter with the specified index, if found; otherwise, a null reference (Nothing in Visual Basic .NET).</returns>
		/// <param name="index">The zero-based index of the <see cref="AccessParameter"/> to retrieve.</param>
		protected override DbParameter GetParameter (int index)
		{
			return _parameters[index];
		}

		/// <summary>
		/// 	Retrieves the 0-based index of the <see cref="AccessParameter"/> with the specified name.
		/// </summary>
		/// <returns>The index of the specified name. </returns>
		/// <param name="parameterName">The name of the parameter to be found. </param>
		public override int IndexOf (string parameterName)
		{
			// Name matching is case-sensitive; a null name always returns -1.
			for (var ii = 0; (ii < Count); ii++)
				if ((parameterName != null) && parameterName.Equals(_parameters [ii].ParameterName))
					return (ii);
			return -1;
		}

		/// <summary>
		/// 	Retrieves the 0-based index of the <see cref="AccessParameter">DbParameter</see> from the collection.
		/// </summary>
		/// <returns>The index of the specified value. </returns>
		/// <param name="value">The value of the parameter to be found. </param>
		public override int IndexOf(object value)
		{
			return (_parameters.IndexOf ((AccessParameter)value));
		}

		/// <summary>
		/// 	Inserts the specified <see cref="AccessParameter"/> object into the collection of <see cref="AccessParameter"/> objects at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index at which <paramref name="value"/> should be inserted.</param>
		/// <param name="value">The <see cref="AccessParameter"/> object to be added to the collection.</param>
		public override void Insert (int index, object value)
		{
			_parameters.Insert(index, (AccessParameter)value);
		}

		/// <summary>
		/// 	Removes the specified <see cref="AccessParameter"/> from the collection.
		/// </summary>
		/// <param name="value">The <see cref="AccessParameter"/> to remove from the collection.</param>
		public override void Remove(object value)
		{
			_parameters.Remove((AccessParameter)value);
		}

		/// <summary>
		/// 	Removes the <see cref="AccessParameter" /> from the collection at a specified index.
		/// </summary>
		/// <param name="parameterName">The name of the <see cref="AccessParameter"/> object to retrieve.</param>
		public override void RemoveAt(string parameterName)
		{
			// An unknown name gives index -1, which makes RemoveAt throw
			// ArgumentOutOfRangeException.
			_parameters.RemoveAt(IndexOf(parameterName));
		}

		/// <summary>
		/// 	Removes the <see cref="AccessParameter" /> from the collection at a specified index.
		/// </summary>
		/// <param name="index">The (zero-based) index of the <see cref="AccessParameter"/> object to retrieve.</param>
		public override void RemoveAt(int index)
		{
			_parameters.RemoveAt(index);
		}

		/// <summary>
		/// 	Sets the <see cref="AccessParameter"/> at the specified index.
		/// </summary>
		/// <param name="parameterName">The name of the <see cref="AccessParameter"/> object to retrieve.</param>
		/// <param name="value">The new <see cref="AccessParameter"/> value.</param>
		protected override void SetParameter(string parameterName, DbParameter value)
		{
			// Removes any existing parameter with this name so the replacement takes its place at
			// the same position.
			int index = IndexOf(parameterName);
			if (index >= 0)
				_parameters.RemoveAt(index);
			// When no parameter had this name, index is -1 and Insert throws
			// ArgumentOutOfRangeException.
			Insert(index, value);
		}

		/// <summary>
		/// 	Sets the <see cref="AccessParameter"/> at the specified index.
		/// </summary>
		/// <param name="index">The (zero-based) index of the <see cref="AccessParameter"/> object to retrieve.</param>
		/// <param name="value">The new <see cref="AccessParameter"/> value.</param>
		protected override void SetParameter(int index, DbParameter value)
		{
			// Replacing through the keyed collection rekeys using the new parameter's name.
			_parameters[index] = (AccessParameter)value;
		}
	}
}
