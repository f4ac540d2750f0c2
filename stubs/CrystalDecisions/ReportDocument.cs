// Stand-in for Crystal Reports' ReportDocument (CrystalDecisions.CrystalReports.Engine), a report
// renderer that can't be had here. It has no layout engine: it writes what it was given - the report
// file's name, each parameter and each data row - as plain text (HTML for HTML40) with the content
// type of the asked format.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Text;
using System.Web;
using CrystalDecisions.Shared;

namespace CrystalDecisions.CrystalReports.Engine
{
    public class ReportDocument : IDisposable
    {
        private string fileName;
        private readonly List<KeyValuePair<string, object>> parameters = new List<KeyValuePair<string, object>>();
        private readonly List<string> rows = new List<string>();

        /// <summary>
        /// Only keeps the name; the real ReportDocument opens the report file here and throws if it
        /// cannot load it.
        /// </summary>
        public void Load(string filename)
        {
            fileName = filename;
        }

        public void SetDataSource(DataSet dataSet)
        {
            foreach (DataTable table in dataSet.Tables)
                SetDataSource(table);
        }

        public void SetDataSource(DataTable dataTable)
        {
            foreach (DataRow row in dataTable.Rows)
            {
                List<string> cells = new List<string>();
                foreach (DataColumn column in dataTable.Columns)
                    cells.Add(column.ColumnName + "=" + row[column]);
                rows.Add(dataTable.TableName + ": " + string.Join("; ", cells.ToArray()));
            }
        }

        public void SetDataSource(IEnumerable enumerable)
        {
            foreach (object item in enumerable)
            {
                List<string> cells = new List<string>();
                foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(item))
                    cells.Add(property.Name + "=" + property.GetValue(item));
                rows.Add(item.GetType().Name + ": " + string.Join("; ", cells.ToArray()));
            }
        }

        public void SetParameterValue(string name, object val)
        {
            parameters.Add(new KeyValuePair<string, object>(name, val));
        }

        /// <summary>
        /// Gives UTF-8 text (HTML for HTML40) of the name, parameters and rows in every format; the
        /// real class renders the report's layout into the asked format, such as a PDF.
        /// </summary>
        public Stream ExportToStream(ExportFormatType formatType)
        {
            return new MemoryStream(Encoding.UTF8.GetBytes(Render(formatType)));
        }

        public void ExportToHttpResponse(ExportFormatType formatType, HttpResponse response, bool asAttachment, string attachmentName)
        {
            response.Clear();
            response.ContentType = ContentType(formatType);
            response.AddHeader("content-disposition", (asAttachment ? "attachment" : "inline") + "; filename=" + attachmentName);
            response.Write(Render(formatType));
        }

        /// <summary>Releases the loaded report: its file, parameters and rows.</summary>
        public void Close()
        {
            fileName = null;
            parameters.Clear();
            rows.Clear();
        }

        public void Dispose()
        {
            Close();
        }

        private string Render(ExportFormatType formatType)
        {
            bool html = formatType == ExportFormatType.HTML40;
            List<string> lines = new List<string>();
            lines.Add("Report: " + Path.GetFileName(fileName));
            foreach (KeyValuePair<string, object> parameter in parameters)
                lines.Add(parameter.Key + ": " + parameter.Value);
            lines.AddRange(rows);
            if (!html) return string.Join("\n", lines.ToArray()) + "\n";
            StringBuilder page = new StringBuilder("<html><body>\n");
            foreach (string line in lines)
                page.Append("<p>").Append(HttpUtility.HtmlEncode(line)).Append("</p>\n");
            return page.Append("</body></html>\n").ToString();
        }

        private static string ContentType(ExportFormatType formatType)
        {
            switch (formatType)
            {
                case ExportFormatType.PortableDocFormat: return "application/pdf";
                case ExportFormatType.Excel:
                case ExportFormatType.ExcelRecord: return "application/vnd.ms-excel";
                case ExportFormatType.RichText: return "application/rtf";
                case ExportFormatType.WordForWindows: return "application/msword";
                default: return "text/html";
            }
        }
    }
}
