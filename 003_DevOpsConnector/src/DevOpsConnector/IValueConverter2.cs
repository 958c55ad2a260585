using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal interface IValueConverter2 {
		object ConvertValue(object value, MergeOptions options);
	}
}
