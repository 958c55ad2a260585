/*
 * Holds formatting and data settings: a culture that falls back to the current culture, a fallback
 * culture that falls back to the invariant culture, a label, and a RealDB flag computed on first
 * use. The setters store null as given, so after a null is set the getters return their defaults
 * again.
 */
using System;
using System.Globalization;

namespace DevOpsConnector
{
	class DataSettings
	{
		private string label = null;

		private Type outputType;

		private Type inputType;

		public CultureInfo GetCulture()
		{
			CultureInfo cultureInfo = culture;
			if (cultureInfo == null)
			{
				return CultureInfo.CurrentCulture;
			}
			return cultureInfo;
		}

		public void SetCulture(CultureInfo culture)
		{
			this.culture = culture;
		}

		public CultureInfo GetFallbackCulture()
		{
			CultureInfo cultureInfo = this.fallbackCulture;
			if (cultureInfo == null)
			{
				return CultureInfo.InvariantCulture;
			}
			return cultureInfo;
		}

		public void SetFallbackCulture(CultureInfo culture)
		{
			this.fallbackCulture = culture;
		}

		public Type GetInputType()
		{
			return inputType;
		}

		public Type GetOutputType()
		{
			return outputType;
		}

		public string GetLabel()
		{
			return label;
		}

		public void SetLabel(string value)
		{
			this.label = value;
		}

		/// <summary>
		/// Reads the RealDB connection property once and caches the result, so later property
		/// changes are not seen by this instance.
		/// </summary>
		public bool IsRealDb()
		{
			if (!this.isRealDb.HasValue)
			{
				this.isRealDb = new bool?(StringUtil.yr(ConnectionSettings2.GetConnectionProperty("RealDB"), "TRUE"));
			}
			return this.isRealDb.Value;
		}

		private CultureInfo culture = null;

		private CultureInfo fallbackCulture = null;

		private bool? isRealDb;
	}
}
