/*
 * Table-level handler for HubSpot objects. vT prepares a single request and, for association
 * tables, switches to post. vR sends inserts in batches of up to ten. vz and vG record a result
 * row per processed record.
 */
namespace dho210N {
	using EvdeFen.Sql;

	internal class HubSpotTableIterator : DeleteHandlerBase {
		private int EventsProcessedBeforeExtraction = 0;

		public override void vT() {
			vQ();
			// Association tables are marked by the other:hubspottabletype extra info.
			bool isAssociationTable = ax.fc(ciy.GetExtraInfo("other:hubspottabletype"), "associations");
			if (isAssociationTable) {
				((HubSpotObjectsRequestBuilder)ciz).F(B.xR("ExpandAssociations", false));
				((HubSpotObjectsRequestBuilder)ciz).H(HubSpotCallHandler.M(this.O.GetValue("customAssociationNameMaps")));
				Q = "post";
			}
			ciz.w();
			((CallHandlerBase)this).r = ciz.p();
			if (isAssociationTable) {
				W.C(((HubSpotObjectsRequestBuilder)ciz).V());
			}
		}

		public override void vR(gz srcList) {
			JsonBodyBuilder bulkProperties;
			gE bulkIterator;
			bool isAssociationTable = ax.fc(ciy.GetExtraInfo("other:hubspottabletype"), "associations");
			if (isAssociationTable) {
				// Batch inserts are refused for association tables.
				throw ErrorFactory.Y("500", "Table [{0}] does not support batch operations.", new string[] { ((CallHandlerBase)this).p });
			}
			vQ();
			bulkProperties = new JsonBodyBuilder();
			((HubSpotObjectsRequestBuilder)ciz).t(true);
			ciz.w();
			((CallHandlerBase)this).r = ciz.p();
			Q = "POST";
			this.O.SetValue("url", ((CallHandlerBase)this).r);
			this.O.SetValue("requestType", Q);
			bulkIterator = new gE(srcList, ((CallHandlerBase)this).V, B);
			DoBulkInsert(srcList, bulkIterator, bulkProperties);
			D = null;
		}

		/// <summary>
		/// Records are added to the body at slots 0 to 9. Every tenth record sends a batch of 10;
		/// otherwise, when recordsCount equals srcList.fc(), the remainder is sent. For example,
		/// with 23 records the batches hold 10, 10 and 3.
		/// </summary>
		private void DoBulkInsert(gz srcList, gE iterator, JsonBodyBuilder requestProperties) {
			int recordsCount = 0;
			while (srcList.fe()) {
				L(requestProperties, srcList, iterator, recordsCount % 10);

				if ((++recordsCount) % 10 == 0) {
					this.EventsProcessedBeforeExtraction = 10;
					t(requestProperties, this);
				} else if (recordsCount == srcList.fc()) {
					this.EventsProcessedBeforeExtraction = recordsCount % 10;
					t(requestProperties, this);
				}
			}
		}

		public override void vz(HubSpotScriptItem rowResult) {
			rowResult.SetValue("Success", "true");
			(((CallHandlerBase)this).F).Add(rowResult);
		}

		/// <summary>
		/// Adds rowResult once per record in the last batch, so each record gets its own row.
		/// </summary>
		public override void vG(HubSpotScriptItem rowResult) {
			for (int resultIndex = 0; (resultIndex < this.EventsProcessedBeforeExtraction); resultIndex = (resultIndex + 1)) {
				(this.H).Add(rowResult);
			}
		}
	}
}
