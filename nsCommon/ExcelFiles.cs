using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using DocumentFormat.OpenXml.Validation;
using Border = DocumentFormat.OpenXml.Spreadsheet.Border;
using CellValues = DocumentFormat.OpenXml.Spreadsheet.CellValues;
using Color = DocumentFormat.OpenXml.Spreadsheet.Color;
using Font = DocumentFormat.OpenXml.Spreadsheet.Font;
using System.Windows.Forms;

using VerticalAlignmentValues = DocumentFormat.OpenXml.Spreadsheet.VerticalAlignmentValues;

namespace nsCommon
{
	public static class ExcelFiles
	{
		/// <summary>
		/// Export list<T> to Excel .xslx file.
		/// </summary>
		/// <typeparam name="T">type of objects, which are stored in list<T></typeparam>
		/// <param name="list">list<T></param>
		/// <param name="xlsxFilePath">path to .xlsx file</param>
		public static bool CreateExcelDocument<T>(List<T> list, string xlsxFilePath)
		{
			// The list is wrapped in a new DataSet, so it always becomes a single worksheet.
			var ds = new DataSet { Tables = { ListToDataTable(list) } };
			return CreateExcelDocument(ds, xlsxFilePath);
		}

		#region List extensions
		/// <summary>
		/// Builds one column per public property of T, in the order reflection returns them. Every
		/// item becomes one row.
		/// </summary>
		private static DataTable ListToDataTable<T>(List<T> list)
		{
			DataTable dt = new DataTable();

			foreach (PropertyInfo info in typeof(T).GetProperties())
			{
				// DataColumn does not accept Nullable<T> as a type, so such columns get the
				// underlying type and null values are stored as DBNull.
				dt.Columns.Add(new DataColumn(info.Name, GetNullableType(info.PropertyType)));
			}
			foreach (T t in list)
			{
				DataRow row = dt.NewRow();
				foreach (PropertyInfo info in typeof(T).GetProperties())
				{
					// Strings, arrays and Nullable<T> are the only types treated as nullable;
					// their null values are written as DBNull.Value.
					if (!IsNullableType(info.PropertyType))
						row[info.Name] = info.GetValue(t, null);
					else
						row[info.Name] = (info.GetValue(t, null) ?? DBNull.Value);
				}
				dt.Rows.Add(row);
			}
			return dt;
		}

		private static Type GetNullableType(Type t)
		{
			Type returnType = t;
			if (t.IsGenericType && t.GetGenericTypeDefinition().Equals(typeof(Nullable<>)))
			{
				returnType = Nullable.GetUnderlyingType(t);
			}
			return returnType;
		}

		private static bool IsNullableType(Type type)
		{
			return (type == typeof(string) ||
					type.IsArray ||
					(type.IsGenericType && type.GetGenericTypeDefinition().Equals(typeof(Nullable<>))));
		}

		#endregion

		/// <summary>
		/// Export DataTable to Excel .xslx file.
		/// </summary>
		/// <param name="dt">DataTable data</param>
		/// <param name="xlsxFilePath">path to .xlsx file</param>
		public static bool CreateExcelDocument(DataTable dt, string xlsxFilePath)
		{
			// A DataTable can belong to only one DataSet, so this throws if dt is already in
			// another one.
			var ds = new DataSet { Tables = { dt } };
			try
			{
				return CreateExcelDocument(ds, xlsxFilePath);
			}
			finally
			{
				// Detaching lets the caller put dt into another DataSet later. This runs both when
				// the export returns and when it throws.
				ds.Tables.Remove(dt);
			}
		}

		/// <summary>
		/// Export DataSet to Excel .xslx file.
		/// </summary>
		/// <param name="ds">Dataset containing multiple datatables</param>
		/// <param name="excelFilename">path to .xlsx file</param>
		public static bool CreateExcelDocument(DataSet ds, string excelFilename)
		{
			try
			{
				// Create overwrites an existing file at this path.
				using (SpreadsheetDocument document = SpreadsheetDocument.Create(excelFilename, SpreadsheetDocumentType.Workbook))
				{
					WriteExcelFile(ds, document);
					var validator = new OpenXmlValidator();
					validator.Validate(document);
				}

				// The result is always true; failures reach the caller as exceptions.
				return true;
			}
			catch (Exception ex)
			{
				// Only the message of the cause is carried over, not the cause itself.
				throw new Exception("Chyba pri vytváraní Excel súboru z DataSetu." + Environment.NewLine + Environment.NewLine + ex.Message);
			}
		}

		private static void WriteExcelFile(DataSet ds, SpreadsheetDocument spreadsheet)
		{
			//  Create the Excel file contents.
			spreadsheet.AddWorkbookPart();
			spreadsheet.WorkbookPart.Workbook = new DocumentFormat.OpenXml.Spreadsheet.Workbook();
			spreadsheet.WorkbookPart.Workbook.Append(new BookViews(new WorkbookView()));

			// Cell StyleIndex values written later point into the cellXfs list of this stylesheet:
			// 0 is format 2000 and 1 is format 3000.
			var workbookStylesPart = spreadsheet.WorkbookPart.AddNewPart<WorkbookStylesPart>("rIdStyles");
			workbookStylesPart.Stylesheet = InitializeFomartingStyles();
			workbookStylesPart.Stylesheet.Save();

			// SheetId must be unique in the workbook, so it counts from 1 with one id per table.
			uint worksheetNumber = 1;

			// Add sheets in the workbook for each data table in the dataset.
			foreach (DataTable dt in ds.Tables) {
				//  Add a WorksheetPart to the WorkbookPart.
				string worksheetName = dt.TableName;
				WorksheetPart newWorksheetPart = spreadsheet.WorkbookPart.AddNewPart<WorksheetPart>();
				newWorksheetPart.Worksheet = new Worksheet();
				newWorksheetPart.Worksheet.AppendChild(new SheetData());

				// Add content in the sheet the data.
				WriteDataTableToExcelWorksheet(dt, newWorksheetPart);

				newWorksheetPart.Worksheet.Save();
				//  Add Sheets to the Workbook.
				if (worksheetNumber == 1) spreadsheet.WorkbookPart.Workbook.AppendChild(new Sheets());

				spreadsheet.WorkbookPart.Workbook.GetFirstChild<Sheets>().AppendChild(
						new Sheet {
							Id = spreadsheet.WorkbookPart.GetIdOfPart(newWorksheetPart),
							SheetId = worksheetNumber,
							Name = worksheetName
						});

				worksheetNumber++;
			}

			spreadsheet.WorkbookPart.Workbook.Save();
		}

		/// <summary>
		/// Writes the column names to row 1 and the data to rows 2 and on, then adds a column width
		/// for each column.
		/// </summary>
		private static void WriteDataTableToExcelWorksheet(DataTable dt, WorksheetPart worksheetPart)
		{
			Worksheet worksheet = worksheetPart.Worksheet;
			SheetData sheetData = worksheet.GetFirstChild<SheetData>();
			string strCellValue = "";
			Dictionary<int, int> longestColumnsTexts = new Dictionary<int, int>();
			int col_num = dt.Columns.Count;
			bool[] isDoubleColumn = new bool[col_num];
			string[] cellExcelColumns = new string[col_num];
			
			// compute letter identifier for cell by index
			for (int col = 0; col < col_num; col++) cellExcelColumns[col] = GetExcelColumnName(col);

			// Create Header Row in sheet
			uint rowIndex = 1;
			Row headerRow = new Row { RowIndex = rowIndex };		// add a row at the top of spreadsheet
			sheetData.Append(headerRow);

			// Insert header cells
			for (int col = 0; col < col_num; col++)
			{
				DataColumn dc = dt.Columns[col];
				string colName = dc.ColumnName;
				AppendTextCell(cellExcelColumns[col] + "1",
				               colName,
				               headerRow);

				//  Record the type of value this column contains.
				isDoubleColumn[col] = dc.DataType.FullName == "System.Decimal" || dc.DataType.FullName == "System.Int32" || dc.DataType.FullName == "System.Double";

				// Log the longest text in this columnn, so we can later calculate the column width
				LogColumnCellValueLength(longestColumnsTexts, col, colName);
			}

			const double number = 0;
			foreach (DataRow dr in dt.Rows)
			{
				rowIndex++;
				Row newRow = new Row { RowIndex = rowIndex }; // add a row  to spreadsheet's sheet data
				sheetData.Append(newRow);
				for (int col = 0; col < col_num; col++)
				{
					// DBNull gives an empty string here. It fails TryParse, so a null in a numeric
					// column writes no cell at all.
					strCellValue = dr.ItemArray[col].ToString();
					// The width is logged from the unparsed text, so it follows the current
					// culture's formatting.
					LogColumnCellValueLength(longestColumnsTexts, col, strCellValue);

					if (isDoubleColumn[col])
					{
						var dblCellValue = number;
						if (Double.TryParse(strCellValue, out dblCellValue))
						{
							strCellValue = dblCellValue.ToInvariantString();
							// The last column gets StyleIndex 1 (format 3000). The other numeric
							// cells have no index, so they use cellXfs entry 0 (format 2000).
							if (col == col_num - 1) AppendNumericCell(cellExcelColumns[col] + rowIndex, strCellValue, newRow, 1);
							else AppendNumericCell(cellExcelColumns[col] + rowIndex, strCellValue, newRow);
						}
					}
					else
					{
						AppendTextCell(cellExcelColumns[col] + rowIndex, strCellValue, newRow);
					}
				}
			}

			// Column sizing to fit the longest text
			Columns cs = worksheet.InsertBefore(new Columns(), worksheet.Elements<SheetData>().FirstOrDefault());
			// Arial 10 matches font 0 in the stylesheet, so the measured widths fit the font that
			// is shown.
			double maxDigitWidth = GetMaxDigitWidth(new System.Drawing.Font("Arial", 10));
			foreach (var longestColumnText in longestColumnsTexts)
			{
				Column column = new Column();

				// Column Min and Max are 1-based while the dictionary keys are 0-based column
				// indexes.
				column.Min = Convert.ToUInt32(longestColumnText.Key + 1);
				column.Max = Convert.ToUInt32(longestColumnText.Key + 1);
				// Example: 10 characters with a digit width of 7 px give trunc(75/7*256)/256 + 1 =
				// 2742/256 + 1 ≈ 11.71.
				column.Width = CalculateColumnWidth(longestColumnText.Value, maxDigitWidth);
				column.CustomWidth = true;
				cs.Append(column);
			}
		}

		/// <summary>
		/// Append the Row with text cell content
		/// </summary>
		/// <param name="cellReference">string content formatted A1, B1, A2</param>
		/// <param name="cellStringValue">string cell value</param>
		/// <param name="excelRow">Excel row object</param>
		private static void AppendTextCell(string cellReference, string cellStringValue, Row excelRow)
		{
			// CellValues.String keeps the text in the cell itself, so no shared string table is
			// written. Header cells use this too.
			Cell cell = new Cell { CellReference = cellReference, DataType = CellValues.String };
			CellValue cellValue = new CellValue { Text = cellStringValue };
			cell.Append(cellValue);
			excelRow.Append(cell);
		}

		/// <summary>
		/// Append the Row with numeric cell content
		/// </summary>
		/// <param name="cellReference">string content formatted A1, B1, A2</param>
		/// <param name="cellStringValue">string cell value</param>
		/// <param name="excelRow">Excel row object</param>
		private static void AppendNumericCell(string cellReference, string cellStringValue, Row excelRow)
		{
			AppendNumericCell(cellReference, cellStringValue, excelRow, -1);
		}

		/// <summary>
		/// Append the Row with numeric cell content
		/// </summary>
		/// <param name="cellReference">string content formatted A1, B1, A2</param>
		/// <param name="cellStringValue">string cell value</param>
		/// <param name="excelRow">Excel row object</param>
		/// <param name="styleIndex">index of desired cell style (numbers format and/or background color)</param>
		private static void AppendNumericCell(string cellReference, string cellStringValue, Row excelRow, int styleIndex)
		{
			// A cell with no DataType is read as a number, so the text must be a parsable numeric
			// value.
			Cell cell = new Cell { CellReference = cellReference };
			if (styleIndex != -1)
			{
				cell.StyleIndex = Convert.ToUInt32(styleIndex);
			}
			var cellValue = new CellValue { Text = cellStringValue };
			cell.Append(cellValue);
			excelRow.Append(cell);
		}

		#region Reading Excel

		/// <summary>
		/// Glue for all interpreting rules of Excel spreadsheet contents. From there results are given to application code.
		/// Supports lookup for formats for figuring out between integer, decimal and date values. Returns first sheet of workbook.
		/// </summary>
		/// <param name="excelFilePath">complete path to excel file</param>
		/// <param name="startingColumnInFirstExcelColumn">text from A column, from which we begin reading excel table data</param>
		/// <returns>all parsed rows, retrieved in proper types</returns>
		public static DataTable ReadExcelDocument(string excelFilePath, string startingColumnInFirstExcelColumn = null)
		{
			int rowsSkipped = 0;
			return ReadExcelDocument(excelFilePath, startingColumnInFirstExcelColumn, out rowsSkipped);
		}

		public static DataTable ReadExcelDocument(string excelFilePath, string startingColumnInFirstExcelColumn, out int rowSkipped)
		{
			try
			{
				// FileShare.ReadWrite lets the file be read while another process has it open for
				// writing.
				using (var fs = File.Open(excelFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
				using (var document = SpreadsheetDocument.Open(fs, false))
				{
					return ReadExcelFile(document, startingColumnInFirstExcelColumn, out rowSkipped);
				}
			}
			catch (Exception ex)
			{
				throw new Exception("Chyba pri čitaní Excel súboru." + Environment.NewLine + Environment.NewLine + ex.Message, ex);
			}
		}

		private static DataTable ReadExcelFile(SpreadsheetDocument document, string startingColumnInFirstExcelColumn, out int rowsSkipped)
		{
			int rowsToSkip = 0;
			var dataSet = new DataSet();
			WorkbookPart workbookPart = document.WorkbookPart;
			// A workbook without a styles part throws here, and the error is wrapped above.
			var numberingFormats = workbookPart.WorkbookStylesPart.Stylesheet.NumberingFormats;
			Dictionary<int, string> formatStyles;
			if (numberingFormats != null)
			{
				IEnumerable<NumberingFormat> numberFormats = numberingFormats.Elements<NumberingFormat>();
				// Format codes are lowercased so the later date-letter checks need only lowercase
				// letters.
				formatStyles = (numberFormats != null && numberFormats.Count() > 0)
				? numberFormats.ToDictionary(x => x.NumberFormatId.Value.ToInt(), x => x.FormatCode.Value.ToLower())
				: new Dictionary<int, string>();
			}
			else
			{
				formatStyles = new Dictionary<int, string>();
			}

			// get a list of all cell formats in workbook
			List<CellFormat> cellFormats = new List<CellFormats>(document.WorkbookPart.WorkbookStylesPart.Stylesheet.Descendants<CellFormats>())[0].Descendants<CellFormat>().ToList();

			// get all sheets
			foreach (WorksheetPart worksheetPart in workbookPart.WorksheetParts)
			{
				foreach (SheetData sheetData in worksheetPart.Worksheet.Descendants<SheetData>())
				{
					var dataTable = new DataTable();
					int sheetRowsToSkip = 0;
					if (!startingColumnInFirstExcelColumn.IsNullOrEmpty())
					{
						// Counts the rows before the first row whose first stored cell equals the
						// marker. The marker row itself is kept and becomes the header.
						foreach (Row row in sheetData)
						{
							// get cell A in every row
							if (workbookPart.GetCellValue(row.First() as Cell, cellFormats, formatStyles).ToString() == startingColumnInFirstExcelColumn) break;
							// If the marker is never found, every row is skipped. On the first
							// sheet the empty list then makes First() throw when the header is read.
							sheetRowsToSkip++;
						}
					}

					// skip rows between beginning of sheet and first parsable row. Excel rows may contain additional rows for other purposes
					// followed by empty rows that were cut off so they weren't stored in excel document and empty lines were deleted
					// (look at sample excel document for demo).
					List<Row> sheetRows = ConvertValue.ToList<Row>(sheetData.Skip(sheetRowsToSkip));
					if (sheetRows.Count > 0 || dataSet.Tables.Count == 0) ExcelRowsToDataRows(sheetRows, cellFormats, dataTable, workbookPart, formatStyles);
					dataSet.Tables.Add(dataTable);
					if (dataSet.Tables.Count == 1) rowsToSkip = sheetRowsToSkip;
				}
			}

			rowsSkipped = rowsToSkip;
			// Every worksheet is read, but only the table of the first WorksheetPart enumerated is
			// returned.
			return dataSet.Tables[0];
		}

		/// <summary>
		/// The first row supplies the column names and every column is typed string, so read values
		/// are converted to string. A duplicate header name makes Columns.Add throw.
		/// </summary>
		private static void ExcelRowsToDataRows(List<Row> rows, List<CellFormat> cellFormats, DataTable dataTable, WorkbookPart workBookPart, Dictionary<int, string> formatStyles)
		{
			// get column headers - 1st row
			string header = string.Empty;
			int cellIndex;
			// Header cells are added in stored order with no gap handling, so an empty header cell
			// moves the later names one column left.
			foreach (Cell cell in rows.First())
			{
				dataTable.Columns.Add(new DataColumn() {
					Caption = (header = workBookPart.GetCellValue(cell, cellFormats, formatStyles).ToString()),
					ColumnName = header,
					DataType = typeof(string)
				});
			}

			for (int rowID = 0; rowID < rows.Count; rowID++)
			{
				if (rowID == 0) continue;	// header row
				DataRow dataRow = dataTable.NewRow();

				// store content for those cells with content while handling empty cells accordingly
				cellIndex = 0;
				foreach (Cell cell in rows[rowID])
				{
					// Data cells are placed by their cell reference, not their order. A cell
					// beyond the last header column throws.
					cellIndex = HandleEmptyCells(cell, dataRow, cellIndex);
					dataRow[cellIndex++] = workBookPart.GetCellValue(cell, cellFormats, formatStyles);
				}
				dataTable.Rows.Add(dataRow);
			}
		}

		/// <summary>
		/// From workbook cell formats you can get style index which is equal to cell's NumberFormatId. This may indicate for us whether the cell contains
		/// number text, money text, datetime related content. The only problem is when we are aiming for custom number formats and date formats.
		/// Right approach was to parse the workbooks stylesPart for Numbering Formats and their NumberFormatId's. Then style index retrieved from sheet
		/// cell corresponded with element of that list and gave us link to specific string format that needed to be parsed.
		/// 
		/// </summary>
		/// <param name="workbookPart">component GetCellValue is invoked on</param>
		/// <param name="cell">given cell in excel spreadsheet</param>
		/// <returns>the actual inner XML of the cell which is then parsed as desired object type</returns>
		private static object GetCellValue(this WorkbookPart workbookPart, Cell cell, List<CellFormat> cellformats, Dictionary<int, string> formatStyles) {
			// Strings, booleans and numbers come back as separate cases. Dates come back as
			// formatted strings and plain numbers as double.
			if (cell.DataType != null) {
				// handle strings
				if (cell.DataType == CellValues.SharedString) {
					int ssid = -1;
					// If the index does not parse, ssid stays -1 and the raw CellValue text is
					// returned below.
					if (int.TryParse(cell.InnerText, out ssid)) {
						// ssid is a position in the shared string table; an index out of range
						// throws.
						SharedStringItem item = workbookPart.SharedStringTablePart.SharedStringTable.Elements<SharedStringItem>().ElementAt(ssid);
						if (item.Text != null) {
							//this case is a simple text
							return item.Text.Text;
						}
						if (item.InnerText != null) {
							//this case is a text with formatting
							return item.InnerText;
						}
						if (item.InnerXml != null) {
							//this is other complex case
							return item.InnerXml;
						}
					}
					//Bonus>  here some other types of values
					//               Cell.DataType == CellValues.
					//               [Boolean]  Boolean(Boolean Value)
					//               [Date]  Date(Date and Time Value)
					//               [Error]  Error(Error Value)
					//               [InlineString]  InlineString(Inline String)
					//               [Number]  Number(Number)
					//               [String]  String(String)
				} else if (cell.DataType == CellValues.Boolean) {
					var boolValue = cell.InnerText;
					// Booleans are stored as 0 or 1; "0" maps to "False" and any other value to
					// "True".
					return boolValue == "0" ? false.ToString() : true.ToString();
				}
			} else {
				double s;
				if (double.TryParse(cell.InnerText, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowExponent, Common.DefaultCultureInfo.NumberFormat, out s)) {
					if (cell.StyleIndex != null && cell.StyleIndex.HasValue) {
						// get the cell style from cellformats list
						int id = cellformats[cell.StyleIndex.Value.ToInt()].NumberFormatId.Value.ToInt();

						// system formats
						if (id >= 14 && id <= 17) {
							// Built-in ids 14 to 17 are date formats. Other built-in date or time
							// ids are returned as double.
							return DateTime.FromOADate(s).ToString();
						}

						// custom formats with date passed
						if (id >= 164) {
							// Custom ids not found in numFmts are returned as plain numbers.
							if (!formatStyles.ContainsKey(id)) return s;

							var numFormat = formatStyles[id];
							// "#" is tested first, so a code with both digit placeholders and
							// letters counts as a number. "m" matches both months and minutes.
							if (numFormat.Contains("#")) return s;
							if (numFormat.Contains("d") || numFormat.Contains("m") || numFormat.Contains("y") ||
								numFormat.Contains("h") || numFormat.Contains("s")) return DateTime.FromOADate(s).ToString();
						}
					}
					return s;

					//In case you are using some other formats, you should parse them out as well
					//From Office Open XML object model references you can get details about inbuilt formats
					//inbuilt formats codes may be between 0 to 163 
				}
			}

			//in case you reach this part you can do additional checks such as compare with cell style index or get no format cell's value
			if (cell.CellValue != null) return cell.CellValue.Text;

			// This is reached when there is no stored value, for example an unparsed shared string
			// index with no CellValue.
			return string.Empty;
		}

		/// <summary>
		/// Convert number to the corresponding excel column letter. Match with given integer, e.g. 0 -> A, 1 -> B, 2 -> C, 3 -> D ...
		/// </summary>
		/// <param name="columnIndex">integer to translate to alphabetic character</param>
		/// <returns>A COLUMN in excel naming system, indicated by letter</returns>
		public static string GetExcelColumnName(int columnIndex)
		{
			//  Convert a zero-based column index into an Excel column reference  (A, B, C.. Y, Z, AA, AB, AC... AY, AZ, BA, BB..)
			//  
			//  eg  GetExcelColumnName(0) should return "A"
			//      GetExcelColumnName(1) should return "B"
			//      GetExcelColumnName(25) should return "Z"
			//      GetExcelColumnName(26) should return "AA"
			//      GetExcelColumnName(27) should return "AB"
			//      ..etc..
			//
			if (columnIndex < 26) return ((char)('A' + columnIndex)).ToString();

			// Only two-letter names are produced. Example: 27 gives 'A'+1-1 and 'A'+1, so "AB";
			// 701 gives "ZZ".
			char firstChar = (char)('A' + (columnIndex / 26) - 1);
			char secondChar = (char)('A' + (columnIndex % 26));

			return string.Format("{0}{1}", firstChar, secondChar);
		}

		/// <summary>
		/// The stylesheet children are appended in the order the schema requires: numFmts, fonts,
		/// fills, borders, cellStyleXfs, cellXfs.
		/// </summary>
		private static Stylesheet InitializeFomartingStyles()
		{
			Fills fills = new Fills();
			Fonts fonts = new Fonts();
			Borders borders = new Borders();
			Stylesheet styleSheet = new Stylesheet();
			CellFormats cellFormats = new CellFormats();
			NumberingFormats numberingFormats = new NumberingFormats();
			CellStyleFormats cellStyleFormats = new CellStyleFormats();

			//definice fontu
			fonts.Append(NewExcelFont("Arial", 10));
			fills.Append(NewExcelFill(PatternValues.None));
			borders.Append(NewExcelBorder(new LeftBorder(), new RightBorder(), new TopBorder(), new BottomBorder(), new DiagonalBorder()));


			//cellStyleFormats - a zero index CellStyleFromat (required to proceed any CellFormat)
			cellStyleFormats.Append(NewExcelCellFormat(numberFormatId: 0, fontId: 0, fillId: 0, borderId: 0,
														formatId: 0, bApplyNumberFormat: null));

			//CellFormats
			NumberingFormat format1 = NewExcelNumberingFormat(2000, "####.##;- ####.##;####.##");
			// Custom number format ids must be above the built-in range, so 2000 and 3000 are
			// used.
			numberingFormats.Append(format1);
			NumberingFormat format2 = NewExcelNumberingFormat(3000, "# ##0.00 €;- # ##0.00 €;# ##0.00 €");
			numberingFormats.Append(format2);
			// The order of these appends fixes the StyleIndex values: 0 is format 2000 and 1 is
			// format 3000.
			cellFormats.Append(NewExcelCellFormat(numberFormatId: Convert.ToInt32(format1.NumberFormatId.Value), fontId: 0,
													fillId: 0, borderId: 0, formatId: 0, 
													bApplyNumberFormat: false));
			cellFormats.Append(NewExcelCellFormat(numberFormatId: Convert.ToInt32(format2.NumberFormatId.Value), fontId: 0,
													fillId: 0, borderId: 0, formatId: 0, 
													bApplyNumberFormat: false));

			//Update counts
			fonts.Count = (uint)fonts.ChildElements.Count;
			fills.Count = (uint)fills.ChildElements.Count;
			borders.Count = (uint)borders.ChildElements.Count;
			cellStyleFormats.Count = (uint)cellStyleFormats.ChildElements.Count;
			numberingFormats.Count = (uint)numberingFormats.ChildElements.Count;
			cellFormats.Count = (uint)cellFormats.ChildElements.Count;

			styleSheet.Append(numberingFormats);
			styleSheet.Append(fonts);
			styleSheet.Append(fills);
			styleSheet.Append(borders);
			styleSheet.Append(cellStyleFormats);
			styleSheet.Append(cellFormats);

			return styleSheet;
		}

		private static Font NewExcelFont(string fontNameValue, int fontSizeValue)
		{
			//Definice fontu             <font>
			FontName fontName = new FontName();             //<name val="Arial">
			fontName.Val = fontNameValue;
			FontSize fontSize = new FontSize();             //<sz val="10">
			fontSize.Val = fontSizeValue;
			Font font = new Font();
			font.FontName = fontName;
			font.FontSize = fontSize;
			
			return font;
		}

		private static Fill NewExcelFill(PatternValues patterValue)
		{
			Fill fill = new Fill();
			PatternFill patternFill = new PatternFill();
			patternFill.PatternType = patterValue;
			fill.PatternFill = patternFill;
			
			return fill;
		}

		private static Border NewExcelBorder(LeftBorder leftBorder, RightBorder rightBorder,
												TopBorder topBorder, BottomBorder bottomBorder, DiagonalBorder diagonalBorder)
		{
			return new Border {
				LeftBorder = leftBorder,
				RightBorder = rightBorder,
				TopBorder = topBorder,
				BottomBorder = bottomBorder,
				DiagonalBorder = diagonalBorder
			};
		}

		/// <summary>
		/// A null argument leaves its attribute unset in the XML.
		/// </summary>
		private static CellFormat NewExcelCellFormat(int? numberFormatId, int? fontId, int? fillId, int? borderId, int? formatId, bool? bApplyNumberFormat)
		{
			var cellFormat = new CellFormat();
			if (numberFormatId.HasValue) cellFormat.NumberFormatId = Convert.ToUInt32(numberFormatId.Value);
			if (fontId.HasValue) cellFormat.FontId = Convert.ToUInt32(fontId.Value);
			if (fillId.HasValue) cellFormat.FillId = Convert.ToUInt32(fillId.Value);
			if (borderId.HasValue) cellFormat.BorderId = Convert.ToUInt32(borderId.Value);
			if (formatId.HasValue) cellFormat.FormatId = Convert.ToUInt32(formatId.Value);
			if (bApplyNumberFormat.HasValue) cellFormat.ApplyNumberFormat = bApplyNumberFormat.Value;

			return cellFormat;
		}

		private static NumberingFormat NewExcelNumberingFormat(int numberFormatId, string formatCode)
		{
			return new NumberingFormat {
				NumberFormatId = Convert.ToUInt32(numberFormatId),
				FormatCode = formatCode
			};
		}

		#endregion

		#region Helpers (Column with, Columns and Cells)
		/// <summary>
		/// Work out what best value to use as Max width
		/// </summary>
		/// <param name="font">type of font</param>
		/// <returns>width of DIGIT in pixels given by NON MEMBER VARIABLE MAX RECTANGLE</returns>
		private static double GetMaxDigitWidth(System.Drawing.Font font)
		{
			double width = 0;
			double digitWidth = 0;
			StringFormat stringFormat = new StringFormat();
			// Each digit is measured alone in a fixed rectangle. Only the widest digit is kept,
			// with 2 px taken off each measurement.
			RectangleF rectangle = new RectangleF(50, 50, 35, 200);
			CharacterRange[] characterRanges = { new CharacterRange(0, 1) };

			Graphics graphics = Graphics.FromImage(new Bitmap(200, 200));
			stringFormat.SetMeasurableCharacterRanges(characterRanges);
			for (int i = 0; i < 10; i++)
			{
				Region[] stringRegions = graphics.MeasureCharacterRanges(i.ToString(), font, rectangle, stringFormat);
				Region measureRegion = stringRegions[0];
				digitWidth = measureRegion.GetBounds(graphics).Width - 2;
				if (digitWidth > width) width = digitWidth;
			}

			graphics.Dispose();
			return width;
		}

		/// <summary>
		/// calculate by rule which applies to OpenOffice font and style (Arial 10) and more importantly by button appearance in small tools/options menu.
		/// Size of column is measured in pixels. Rule is (Target width = {Truncate([{Number of Characters} * {Maximum Digit Width} + {5 pixel padding}]/{Maximum Digit Width}*256)/256}*256)+{additional pixels needed}/{maximum digit with}
		/// </summary>
		/// <param name="textLength">lenght of text to measure (all digits pro veces)</param>
		/// <param name="maxDigitWidth">MAXIMUM(given by function that measures font related things) width of digit in current font (depends on fonttype and size)</param>
		/// <returns>lenght in pixels (MEASURED BY OPENOFFICE)</returns>
		private static double CalculateColumnWidth(int textLength, double maxDigitWidth)
		{
			// Converts a character count into Excel width units. A 5 px padding is added, the
			// result is truncated to 1/256 of a character, and 1 is added at the end.
			double temp = Math.Truncate(((textLength * maxDigitWidth + 5) / maxDigitWidth) * 256d) / 256d;
			return temp + 1;
		}

		/// <summary>
		/// Logs the length of the column cell's value. Just update the stored value that represents longest cell located in given column if it was longer
		/// than previous
		/// </summary>
		/// <param name="longestColumnsTexts">temp list of columns</param>
		/// <param name="columnIndex">column we are operating on</param>
		/// <param name="columnText">cell's inner xml</param>
		private static void LogColumnCellValueLength(Dictionary<int, int> longestColumnsTexts, int columnIndex, string columnText)
		{
			// This stores a length in characters, not a rendered width, so wide letters can still
			// overflow the column.
			if (!longestColumnsTexts.ContainsKey(columnIndex)) longestColumnsTexts.Add(columnIndex, columnText.Length);
			else if (columnText.Length > longestColumnsTexts[columnIndex]) longestColumnsTexts[columnIndex] = columnText.Length;
		}

		/// <summary>
		/// Gets the name of the column. Just strip the of regex digits.
		/// </summary>
		/// <param name="cellReference">excel cell reference</param>
		/// <returns>content of cell in string form</returns>
		private static string GetColumnName(string cellReference)
		{
			// Create a regular expression to match the column name portion of the cell name.
			Regex regex = new Regex("[A-Za-z]+");
			// Returns the leading letters of a reference, for example "C12" gives "C".
			Match match = regex.Match(cellReference);
			return match.Value;
		}

		/// <summary>
		/// Gets the index of the column. Convert letter that define column to a number and return the value. In some sources letters are used instead of
		/// numbers and the line 
		/// </summary>
		/// <param name="columnName">string that was translated to number</param>
		/// <returns>Numerical reference to column</returns>
		private static int? GetColumnIndexFromName(string columnName)
		{
			int? columnIndex = null;

			// The capture group keeps the letters in the split result, and the empty pieces around
			// them are removed next.
			string[] values = Regex.Split(columnName, "([A-Z])");
			values = values.Where(s => !string.IsNullOrEmpty(s)).ToArray();

			//deciphering a max of two letters (unlikely still)
			if (values.Count() <= 2) {
				int index = 0;
				foreach (string value in values) {
					List<char> currentLetters = values.ElementAt(index).ToCharArray().ToList();

					//for ia example excel column 'AA' refers to 27th existing column in excel spreadsheet so it is one-relative in scope
					int? currentIndex = _letters.IndexOf(currentLetters.ElementAt(0));

					if (currentIndex != -1) {
						// two letters - more than 26 columns
						// first letter is represented by every 26 multiple and one relative the same as second
						if (index == 0 && values.Count() == 2) columnIndex = (columnIndex == null) ? (++currentIndex) * 26 : columnIndex + ++currentIndex * 26;
						else columnIndex = (columnIndex == null) ? currentIndex : columnIndex + currentIndex;
					}
					index++;
				}
			}
			// The result is null when no letter is recognised, and the caller's .Value then
			// throws.
			return columnIndex;
		}

		/// <summary>
		/// Knowing the column index then everything before that is supposed to be database null value or empty string. If whatever comes before it is indexed at 
		/// different place its read misconfigured 
		/// </summary>
		/// <param name="cell">given cell with its attributes</param>
		/// <param name="dataRow">row in datatable's datarows that represent the row in excel spreadsheet part</param>
		/// <param name="columnIndex">closure number that increments the one we see as bound</param>
		// ReSharper disable RedundantAssignment
		private static int HandleEmptyCells(Cell cell, DataRow dataRow, int columnIndex)
		{
			// ReSharper restore RedundantAssignment
			int referenceIndex = GetColumnIndexFromName(GetColumnName(cell.CellReference)).Value;

			// if for example cell index is 4 while current arg is 2 it means that 2 columns were empty before the ongoing. Until we catch up with real cell,
			// store empty string into empty cells.
			if (columnIndex < referenceIndex)
			{
				// Cells that are not stored come before the real cell. Each one is set to null so
				// the value lands under its own header, for example referenceIndex 4 with
				// columnIndex 2 fills columns 2 and 3.
				do
				{
					dataRow[columnIndex++] = null;
				} while (columnIndex < referenceIndex);
			}
			return columnIndex;
		}
		#endregion

		//~ Represent a desired range of columns as a collection by passing a letter to class/method handling
		private static List<char> _letters = new List<char> {
			'A', 'B', 'C', 'D', 'E', 'F', 'G', 'H', 'I', 'J', 'K', 'L', 'M', 'N',
			'O', 'P', 'Q', 'R', 'S', 'T', 'U', 'V', 'W', 'X', 'Y', 'Z', ' '
		};
	}
}
