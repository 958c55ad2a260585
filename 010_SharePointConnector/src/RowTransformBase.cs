/*
 * Base for per-row transforms. Subclasses must implement ProcessRow and may override Initialize,
 * OnRowProcessed and FinishOutput, which are empty here, CanContinue, which returns true here, and
 * EmitsRows and BuffersRows, which return the constructor flags. The parameterless constructor
 * sets both flags to false.
 */
using System.Data.CData;
using System.Data.CData.Util;
using RSSBus;

namespace SharePointConnector
{
	internal abstract class RowTransformBase : TransformStep
	{
		private bool emitRows;

		private bool bufferRows;

		public abstract void ProcessRow(RSSBus.RSBItem row);

		public RowTransformBase() : this(false, false)
		{
		}

		public RowTransformBase(bool emitsRows, bool buffersRows)
		{
			this.emitRows = emitsRows;
			bufferRows = buffersRows;
		}

		public virtual void FinishOutput(RSSBus.RSBContext context)
		{
		}

		public virtual void Initialize(RSSBus.RSBContext context)
		{
		}

		public virtual void OnRowProcessed(RSSBus.RSBItem row)
		{
		}

		public virtual bool CanContinue()
		{
			return true;
		}

		public virtual bool EmitsRows()
		{
			return this.emitRows;
		}

		public virtual bool BuffersRows()
		{
			return bufferRows;
		}
	}
}
