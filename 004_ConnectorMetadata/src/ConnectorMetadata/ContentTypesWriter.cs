/*
 * Reads the Default entries of a package content-types part, then writes a new content-types part
 * for the workbook being saved. OnStartElement collects each Default's extension and content type
 * into two parallel lists. BuildXml writes fixed defaults and overrides for the core parts,
 * overrides for each worksheet and its comments, drawing, charts, tables and pivot tables, then
 * the pivot caches, then the extra extensions read earlier. Reading has to happen before BuildXml
 * for those extra extensions to appear.
 */
using System;

namespace ConnectorMetadata
{
    internal class ContentTypesWriter : XmlHandlerBase
    {
        /// <summary>
        /// defaultExts and defaultContentTypes stay index-aligned: entry i of one belongs with
        /// entry i of the other.
        /// </summary>
        private ObjectList defaultExts;
        private ObjectList defaultContentTypes;

        public ContentTypesWriter()
        {
            defaultExts = new ObjectList();
            defaultContentTypes = new ObjectList();
        }
        public string BuildXml(ObjectList argWorksheets, ObjectList argpivotCaches)
        {
            DelimitedBuilder sb = new DelimitedBuilder(2048);

            sb.Append("<Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\">")
                .Append("\r\n");
            sb.Append(
                "  <Default Extension=\"bin\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.printerSettings\" />")
                .Append("\r\n");
            sb.Append(
                "  <Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\" />")
                .Append("\r\n");

            sb.Append("  <Default Extension=\"xml\" ContentType=\"application/xml\" />")
                .Append("\r\n");
            sb.Append(
                "  <Override PartName=\"/xl/theme/theme1.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.theme+xml\" />")
                .Append("\r\n");
            sb.Append(
                "  <Override PartName=\"/xl/styles.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.styles+xml\" />")
                .Append("\r\n");
            sb.Append(
                "  <Override PartName=\"/xl/workbook.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml\" />")
                .Append("\r\n");
            sb.Append(
                "  <Override PartName=\"/docProps/app.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.extended-properties+xml\" />")
                .Append("\r\n");

            addWorksheetsContentType(argWorksheets, sb);
            addPivotCachesContentType(argpivotCaches, sb);

            sb.Append(
                    "  <Override PartName=\"/xl/sharedStrings.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.sharedStrings+xml\" />")
                .Append("\r\n");
            sb.Append(
                "  <Override PartName=\"/docProps/core.xml\" ContentType=\"application/vnd.openxmlformats-package.core-properties+xml\" />")
                .Append("\r\n");

            // Extra defaults follow the fixed parts, and the vml default is always written last.
            addADditionalTypes(sb);

            sb.Append(
                "  <Default Extension=\"vml\" ContentType=\"application/vnd.openxmlformats-officedocument.vmlDrawing\" />")
                .Append("\r\n");

            sb.Append("</Types>");
            return sb.ToString();
        }

        /// <summary>
        /// Sheets are numbered by list position starting at 1, so the first worksheet becomes
        /// sheet1.xml and its comments comments1.xml. These names only match the written parts if
        /// those parts use the same numbering.
        /// </summary>
        private void addWorksheetsContentType(ObjectList workheets, DelimitedBuilder sb)
        {
            for(int i = 0; i < workheets.Count(); ++i) 
            {
                // content types for a workheet itself
                sb.Append(CellReferenceHelper.Format("<Override PartName=\"/xl/worksheets/sheet{0}.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml\"/>", new string[] { CellReferenceHelper.FormatNumber(i+1) }));
                sb.Append("\r\n");
                Worksheet ws = (Worksheet) workheets.Get(i);
                // The comments part is declared only for sheets with at least one comment cell.
                if(ws.GetCommentCellCount() > 0)
                {
                    sb.Append(CellReferenceHelper.Format("<Override PartName=\"/xl/comments{0}.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.comments+xml\"/>", new string[] { CellReferenceHelper.FormatNumber(i+1) }));
                    sb.Append("\r\n");
                }
                // Charts are listed only for a sheet that has a drawing, and each one uses the
                // chart's own part name.
                if(ws.HasDrawing()) 
                {
                    sb.Append(CellReferenceHelper.Format("<Override PartName=\"/xl/drawings/drawing{0}.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.drawing+xml\"/>", new string[] { CellReferenceHelper.FormatNumber(i+1) }));
                    sb.Append("\r\n");

                    int totalCharts = ws.GetChartCount();
                    for(int j = 0; j < totalCharts; ++j)
                    {
                        Chart charts = ws.GetChart(j);

                        sb.Append(CellReferenceHelper.Format("<Override PartName=\"/xl/charts/{0}\" ContentType=\"application/vnd.openxmlformats-officedocument.drawingml.chart+xml\"/>", new string[] { charts.GetPartName() }));
                        sb.Append("\r\n");
                    }
                }

                int numOfTablesInWorksheetX = ws.GetTableCount();
                if(numOfTablesInWorksheetX > 0)
                {
                    for(int j = 0; j < numOfTablesInWorksheetX; ++j)
                    {
                        // A table index of 0 or below is skipped; each positive index N becomes
                        // tableN.xml.
                        int tableAssocIndex = ws.GetTable(j);
                        if(tableAssocIndex > 0)
                        {
                            sb.Append(CellReferenceHelper.Format("<Override PartName=\"/xl/tables/table{0}.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.table+xml\"/>", new string[] { CellReferenceHelper.FormatNumber(tableAssocIndex) }));
                            sb.Append("\r\n");
                        }
                    }
                }

                ObjectList pts = ws.GetPivotTables();
                for(int j = 0; j < pts.Count(); ++j)
                {
                    PivotTable pt = (PivotTable) pts.Get(j);
                    sb.Append(CellReferenceHelper.Format("<Override PartName=\"/xl/pivotTables/{0}\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.pivotTable+xml\"/>", new string[] { pt.GetPartName() }));
                    sb.Append("\r\n");
                }
            }
        }

        /// <summary>
        /// Writes again the Default entries read earlier, skipping bin, vml, rels and xml because
        /// BuildXml writes those itself, so no extension appears twice. The content type comes from
        /// the same index in the parallel list.
        /// </summary>
        private void addADditionalTypes(DelimitedBuilder sb)
        {
            for(int i = 0; i < defaultExts.Count(); ++i) 
            {
                string ext = (string) defaultExts.Get(i);
                if(ext.Equals("bin") || ext.Equals("vml") || ext.Equals("rels") || ext.Equals("xml")) 
                {
                    continue;
                } else
                {
                    sb.Append("  <Default Extension=\"").Append(ext).Append("\" ContentType=\"");
                    sb.Append((string) defaultContentTypes.Get(i)).Append("\" />").Append("\r\n");
                }
            }
        }

        /// <summary>
        /// Each cache adds two overrides under /xl/pivotCache/, one for its definition part and one
        /// for its records part.
        /// </summary>
        private void addPivotCachesContentType(ObjectList argSource, DelimitedBuilder _sb)
        {
            for(int i = 0; i < argSource.Count(); ++i)
            {
                PivotCache _cache = (PivotCache) argSource.Get(i);
                _sb.Append(CellReferenceHelper.Format("<Override PartName=\"/xl/pivotCache/{0}\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.pivotCacheDefinition+xml\"/>", new string[] { _cache.GetDefinitionPartName() }));
                _sb.Append("\r\n");
                _sb.Append(CellReferenceHelper.Format("<Override PartName=\"/xl/pivotCache/{0}\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.pivotCacheRecords+xml\"/>", new string[] { _cache.GetRecordsPartName() }));
                
                _sb.Append("\r\n");
            }
        }

        /// <summary>
        /// Only Default elements are collected; Override entries in the source are not kept, since
        /// BuildXml builds every override from the workbook.
        /// </summary>
        protected internal override void OnStartElement(string xmlns_uri, string localname, string qname, bool EMPTY_ELEMENT)
        {
            bool condition = localname.Equals("Default");
            if(condition)
            {
                defaultExts.Add(GetAttribute("Extension"));
                defaultContentTypes.Add(GetAttribute("ContentType"));
            }
        }

        protected internal override void OnEndElement(string xmlns_uri, string localname, string qname, bool EMPTY_ELEMENT)
        {
            // ignore
        }
    }
}
