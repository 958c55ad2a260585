/*
 * Filter and display settings for roadmap items. Two range filters over relationship values keep a
 * ratio range, optional absolute bounds, excluded labels and a flag for nulls, and each can
 * compare itself with another filter. The remaining classes hold table column, image and
 * extra-value appearance settings with no behaviour of their own.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALRITRO.Entities.Models
{
	public class RelationshipAttributeFilterLite
	{
		public double LowerValueRatio;
		public double UpperValueRatio;
		public double? LowerAbsoluteValue;
		public double? UpperAbsoluteValue;
		public List<Guid> ExcludeLabels;

		#region Referenced Objects
		public Guid RelationshipAttributeID;
		public bool IncludeNulls;
		#endregion Referenced Objects

		/// <summary>
		/// Defaults to the full ratio range 0 to 1, with no absolute bounds, no excluded labels and
		/// nulls included.
		/// </summary>
		public RelationshipAttributeFilterLite(Guid relAttID)
		{
			this.LowerValueRatio = 0.0;
			this.UpperValueRatio = 1.0;
			this.LowerAbsoluteValue = null;
			this.UpperAbsoluteValue = null;
			this.ExcludeLabels = new List<Guid>();

			this.RelationshipAttributeID = relAttID;
			this.IncludeNulls = true;
		}

		public RelationshipAttributeFilterLite()
		{
		}

		public bool IsSame(RelationshipAttributeFilterLite filter)
		{
			// Every numeric field, the attribute ID and the null flag must match exactly. For
			// labels it is enough that one list is contained in the other. For example, {A} and
			// {A,B} count as the same, while {A,C} and {A,B} do not. An empty list therefore
			// matches any list, and duplicates or order make no difference.
			if (this.LowerValueRatio == filter.LowerValueRatio && this.UpperValueRatio == filter.UpperValueRatio &&
				this.LowerAbsoluteValue == filter.LowerAbsoluteValue && this.UpperAbsoluteValue == filter.UpperAbsoluteValue && this.RelationshipAttributeID == filter.RelationshipAttributeID &&
				(this.ExcludeLabels.All(l => filter.ExcludeLabels.Contains(l)) || filter.ExcludeLabels.All(l => this.ExcludeLabels.Contains(l))) &&
				this.IncludeNulls == filter.IncludeNulls)
			{
				return true;
			}
			return false;
		}
	}

	public class RelationshipCalculatedValueFilterLite
	{
		public double LowerValueRatio;
		public double UpperValueRatio;
		public double? LowerAbsoluteValue;
		public double? UpperAbsoluteValue;
		public List<Guid> ExcludeLabels;

		#region Referenced Objects
		public Guid RelationshipCalculatedValueID;
		public bool IncludeNulls;
		#endregion Referenced Objects

		public RelationshipCalculatedValueFilterLite(Guid relCalcID)
		{
			this.LowerValueRatio = 0.0;
			this.UpperValueRatio = 1.0;
			this.LowerAbsoluteValue = null;
			this.UpperAbsoluteValue = null;
			ExcludeLabels = new List<Guid>();

			this.RelationshipCalculatedValueID = relCalcID;
			this.IncludeNulls = true;
		}

		public RelationshipCalculatedValueFilterLite()
		{
		}

		/// <summary>
		/// Uses the same rules as the attribute filter, but keyed by the calculated-value ID.
		/// </summary>
		public bool IsSame(RelationshipCalculatedValueFilterLite filter)
		{
			if (this.LowerValueRatio == filter.LowerValueRatio && this.UpperValueRatio == filter.UpperValueRatio &&
				this.LowerAbsoluteValue == filter.LowerAbsoluteValue && this.UpperAbsoluteValue == filter.UpperAbsoluteValue && this.RelationshipCalculatedValueID == filter.RelationshipCalculatedValueID &&
				(this.ExcludeLabels.All(l => filter.ExcludeLabels.Contains(l)) || filter.ExcludeLabels.All(l => this.ExcludeLabels.Contains(l))) &&
				this.IncludeNulls == filter.IncludeNulls)
			{
				return true;
			}
			return false;
		}
	}

	public class TableViewColumn
	{
		public string columnHeader;
		public double columnWidth;
		public string columnType;
		public Guid? attID;
	}

	public class ItemAppearanceImage
	{
		public string Name { get; set; }
		public ItemAppearanceImagePosition Position { get; set; }
		public string ID { get; set; }

		/// <summary>
		/// Sets the name and ID to "None" and centres the image.
		/// </summary>
		public void SetDefaultValues()
		{
			this.Name = "None";
			this.Position = ItemAppearanceImagePosition.CentreCentre;
			this.ID = "None";
		}
	}
	public class GenericThresholds
	{
		public string ReferenceID { get; set; }
		public List<string> ExcludeLabels { get; set; }
	}

	public class AdditionalValueConnectTo
	{
		public string Value { get; set; }
		public int Direction { get; set; }
		public double Thickness { get; set; }
		public string Color { get; set; }
	}

	public class AdditionalValues
	{
		public string ID { get; set; }
		public string Name { get; set; }
		public string Start { get; set; }
		public string End { get; set; }
		public string XAxis { get; set; }
		public string YAxis { get; set; }
		public AdditionalValueConnectTo ConnectTo;
		public string BackgroundColor { get; set; }
		public string BorderColor { get; set; }
		public byte[] CustomBGColorArray { get; set; }
		public byte[] CustomBRColorArray { get; set; }
		public string ItemText { get; set; }
		public double Offset { get; set; }
		/// <summary>
		/// Starts at -1 unless it is set explicitly.
		/// </summary>
		public int OrderPosition { get; set; } = -1;
		public int ImageMode { get; set; }
		public bool IsAbovePrimaryValue { get; set; }
		public List<ItemAppearanceImage> CustomImages { get; set; }
	}
}
