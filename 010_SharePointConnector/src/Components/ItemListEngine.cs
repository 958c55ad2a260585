namespace SharePointConnector
{
	/// <summary>
	/// ItemListEngine: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class ItemListEngine
	{
		/// <summary>
		/// Neither argument is kept, so an instance holds no reference to the ItemList2 or to the
		/// second object.
		/// </summary>
		public ItemListEngine(SharePointConnector.ItemList2 arg0, object arg1)
		{
		}

		public void Dispose()
		{
			throw new System.NotImplementedException("ItemListEngine.Dispose");
		}

		public System.Collections.ArrayList kk()
		{
			throw new System.NotImplementedException("ItemListEngine.kk");
		}

		public void s(object arg0)
		{
			throw new System.NotImplementedException("ItemListEngine.s");
		}

		public void V(string arg0)
		{
			throw new System.NotImplementedException("ItemListEngine.V");
		}

		public void w(string arg0)
		{
			throw new System.NotImplementedException("ItemListEngine.w");
		}

		public void y()
		{
			throw new System.NotImplementedException("ItemListEngine.y");
		}

		public void y(string arg0)
		{
			throw new System.NotImplementedException("ItemListEngine.y");
		}

		public void z(string arg0)
		{
			throw new System.NotImplementedException("ItemListEngine.z");
		}
	}
}
