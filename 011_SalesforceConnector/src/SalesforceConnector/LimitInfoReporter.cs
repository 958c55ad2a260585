/*
 * Emits one row with the Current, Limit and Type values of the stored LimitInfo dictionary. A
 * one-row Account query runs through LimitService only when no LimitInfo is stored yet, so
 * repeated runs reuse it.
 */
using System;
using EvdeFen.Sql;

namespace SalesforceConnector
{

	internal class LimitInfoReporter : ICommand
	{
		public virtual void Execute(CommandContext proc)
		{
			if (LimitService.L(proc, "LimitInfo") == null) // prevent double invocation with multiple runs
			{
				LimitService.H("SELECT Id FROM Account LIMIT 1", (IAuditContext)proc.GetObject("connection"));
			}

			NameDictionary<string, string> limitInfo = (NameDictionary<string, string>)LimitService.L(proc, "LimitInfo");
			DataRow2 row;
			row = proc.GetCurrentRow();
			row.dr(null);
			row.SetValue("Current", limitInfo.U("current"));
			row.SetValue("Limit", limitInfo.U("limit"));
			row.SetValue("Type", limitInfo.U("type"));
			proc.EndRow();
		}
		public virtual string GetName()
		{
			string cst;
			cst = null;
			return cst;
		}
	}
}
