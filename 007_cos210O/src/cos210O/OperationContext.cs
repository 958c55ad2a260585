using System;
using EvdeFen.Http;
using EvdeFen.Script;

namespace cos210O {
	/// <summary>
	/// The context an operation runs in: its input item, its output item, the shared objects
	/// ("connection", "query", "msp_table_info"...) and the calls to other operations. It is the
	/// shared script runtime's context; operations of the part's own kind (IOperation) run through lj.
	/// </summary>
	internal class OperationContext : ScriptContext<OperationItem> {
		/// <summary>The item being handed to a callback by Bj, which FC and FO work on while it runs.</summary>
		private OperationItem current;

		/// <summary>The input value of that name.</summary>
		public string FN(string name) {
			return GetInput(name);
		}

		/// <summary>The input item.</summary>
		public OperationItem Fe() {
			return GetInputItem();
		}

		/// <summary>A new empty item.</summary>
		public OperationItem FR() {
			return CreateItem();
		}

		/// <summary>The output item: inside a Bj callback, the item being handed on.</summary>
		public OperationItem FC() {
			return current ?? GetOutputItem();
		}

		/// <summary>Pushes the output item; outside a callback the output item is then emptied for the next row.</summary>
		public void FO() {
			if (current != null) {
				PushItem(current);
			} else {
				PushItem();
			}
		}

		/// <summary>Sets a value of the output item.</summary>
		public void Pw(string name, string value) {
			FC().RF(name, value);
		}

		public void Pw(string name, object value) {
			FC().RF(name, value);
		}

		/// <summary>The shared object of that name.</summary>
		public object Fu(string name) {
			return GetObject(name);
		}

		/// <summary>Sets a shared object.</summary>
		public void Ph(string name, object value) {
			SetObject(name, value);
		}

		/// <summary>Runs the operation with the input item; the items it pushes go on to this context's output.</summary>
		public void Pu(object operation, OperationItem input) {
			Call(operation, input);
		}

		/// <summary>Runs the operation with the input item and returns the items it pushed.</summary>
		public OperationItem[] PI(object operation, OperationItem input) {
			return Query(operation, input);
		}

		/// <summary>Runs the operation with the input item; each item it pushes is handed to the callback.</summary>
		public void Bj(object operation, OperationItem input, IItemReceiver callback) {
			Call(operation, input, row => {
				OperationItem previous = current;
				current = (OperationItem)row;
				try {
					callback.eF(current);
				} finally {
					current = previous;
				}
			});
		}

		protected override void Execute(object operation) {
			IOperation own = operation as IOperation;
			if (own != null) {
				own.lj(this);
				return;
			}
			base.Execute(operation);
		}
	}
}
