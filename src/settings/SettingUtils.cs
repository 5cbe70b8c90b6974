/*
 * Moves site and replacement settings between Windows Forms controls and setting objects in both
 * directions. The set and get methods read trimmed text box, combo box and grid cell values into a
 * SiteSetting or Settings. The put methods clear a grid and refill it from the stored values. The
 * column index fields tie each grid column to the same meaning in both directions. setReplace and
 * getPixRestrictions leave out a grid's last row, while setTagAttr and getStrArray read every row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace CyriTro.main.settings
{
	class SettingUtils
	{
		/// <summary>
		/// Cell positions in the pixel-restriction grid, shared by getPixRestriction when reading
		/// and putPixRestriction when writing.
		/// </summary>
		public static int
										PIXGRID_COL_EQSYMBOL =0,
										PIXGRID_COL_WIDTH =1,
										PIXGRID_COL_HEIGHT =2;

		/// <summary>
		/// Cell positions in the replacement grid, shared by setReplace and putReplace.
		/// </summary>
		public static int
										REPLACEGRID_COL_FROM = 0,
										REPLACEGRID_COL_TO = 1;

		#region 設定取得（簡易）
		public static void setURL(SiteSetting setting, TextBox textBox)
		{
			setting.setURI(textBox.Text.Trim());
		}
		public static void setDir(SiteSetting setting, TextBox textBox)
		{
			setting.setDir(textBox.Text.Trim());
		}
		public static void setEncoding(SiteSetting setting, ComboBox comboBox)
		{
			setting.setEncoding(comboBox.Text.Trim());
		}
		public static void setTitleTag(SiteSetting setting, TextBox textBox)
		{
			setting.setTitleTag(textBox.Text.Trim());
		}
		/// <summary>
		/// Empty or non-numeric input falls back to 0 for the minimum and long.MaxValue for the
		/// maximum, and reversed bounds are swapped; for example, max "10" and min "50" store max
		/// 50 and min 10.
		/// </summary>
		public static void getFileSize(SiteSetting setting, TextBox maxTextBox, TextBox minTextBox)
		{
			long mn = getSizeValue(minTextBox.Text.Trim(), 0);
			long mx = getSizeValue(maxTextBox.Text.Trim(), long.MaxValue);
			if(mx < mn){
				long tmp = mx;
				mx = mn;
				mn = tmp;
			}
			setting.setMaxSize(mx);
			setting.setMinSize(mn);
		}
		#endregion
		#region タグ属性
		public static void setTagAttr(SiteSetting setting, DataGridView grid)
		{
			// Every grid row is kept, including blank ones, and null cells become empty strings,
			// so the array's length always equals the grid's row count.
			string[,] array = new string[grid.Rows.Count, 2];

			for(int i = 0; i < grid.Rows.Count; ++i) {
				string tag = (string)grid.Rows[i].Cells[0].Value;
				array[i, 0] = (tag != null) ? tag.Trim() : "";
				string attr = (string)grid.Rows[i].Cells[1].Value;
				array[i, 1] = (attr != null) ? attr.Trim() : "";
			}
			setting.setTagAttr(array);
		}
		#endregion
		#region 保存指定文字列
		/// <summary>
		/// Accepts a boxed int or long, or a string parsed as a long. Null, other types, an empty
		/// string, or a string that long.Parse rejects, including one that overflows, all return
		/// defaultValue. With its default style, long.Parse also accepts surrounding whitespace.
		/// </summary>
		public static long getSizeValue(Object sizeObj, long defaultValue)
		{
			if(sizeObj != null) {
				if(sizeObj is int || sizeObj is long){
					return Convert.ToInt64(sizeObj);
				}else if(sizeObj is System.String){
					string text = (System.String)sizeObj;
					if (text != null && text.Length > 0) {
						try {
							return long.Parse(text);
						} catch { 
							return defaultValue;
						}				
					}
					return defaultValue;
				}else{
					return defaultValue;
				}
			}
			return defaultValue;
		}
		
		/// <summary>
		/// The four setters below store the non-empty trimmed strings of one grid column, or null
		/// when the column has none.
		/// </summary>
		public static void setSaveStrStart(SiteSetting setting, DataGridView grid, int col)
		{
			setting.setSaveStrStart( getStrArray(grid, col));
		}

		public static void setSaveStrEnd(SiteSetting setting, DataGridView grid, int col)
		{
			setting.setSaveStrEnd( getStrArray(grid, col));
		}

		public static void setIgnoreStrStart(SiteSetting setting, DataGridView grid, int col)
		{
			setting.setIgnoreStrStart(getStrArray(grid, col));
		}

		public static void setIgnoreStrEnd(SiteSetting setting, DataGridView grid, int col)
		{
			setting.setIgnoreStrEnd(getStrArray(grid, col));
		}
		
		#endregion

		#region 画像
		/// <summary>
		/// Blank and null cells are dropped rather than kept as gaps; for example, cells "a", " ",
		/// null and " b " give {"a", "b"}, and an all-blank column gives null rather than an empty
		/// array.
		/// </summary>
		private static string[] getStrArray(DataGridView grid, int col)
		{
			System.Collections.Generic.List < string > list = new System.Collections.Generic.List < string > ();
			for(int i = 0; i < grid.Rows.Count; i++) {
				string str = (string)grid.Rows[i].Cells[col].Value;
				if (str != null) {
					str = str.Trim();
					if (0 < str.Length) {
						list.Add(str);
					}
				}
			}
			string[] ret;
			if(list.Count > 0){
				ret = new string[list.Count];
				list.CopyTo(ret);
			}else{
				ret = null;
			}
			return ret;
		}

		public static void setPixRestriction(SiteSetting setting, DataGridView grid)
		{
			setting.setPixRestrictions(getPixRestrictions(grid));
		}

		/// <summary>
		/// A row that fails to convert is written to the console and skipped, so one bad row does
		/// not stop the rest.
		/// </summary>
		private static List<SiteSetting.PixRestriction> getPixRestrictions(DataGridView grid)
		{
			List<SiteSetting.PixRestriction> list = new List<SiteSetting.PixRestriction>();
			for (int i = 0; i < (grid.Rows.Count - 1); i++) {
				try {
					SiteSetting.PixRestriction pix = getPixRestriction(grid, i);
					if (pix != null) {
						list.Add(pix);
					}		
				} catch (Exception ex) {
					Console.WriteLine(ex.StackTrace);
				}
			}
			return list;
		}

		public static SiteSetting.PixRestriction getPixRestriction(DataGridView grid, int rowIndex)
		{
			DataGridViewRow row = grid.Rows[rowIndex];
			// A row without exactly three cells yields null, which getPixRestrictions skips.
			if (row.Cells.Count == 3) {
				// A symbol cell that holds a non-string value throws here; when called from
				// getPixRestrictions, that row is dropped.
				string cond = (string)row.Cells[PIXGRID_COL_EQSYMBOL].Value;
				// A blank or non-numeric width or height becomes 0.
				int width = (int)getSizeValue(row.Cells[PIXGRID_COL_WIDTH].Value, 0);
				int height = (int)getSizeValue(row.Cells[PIXGRID_COL_HEIGHT].Value, 0);
				return new SiteSetting.PixRestriction(width, height, cond);
			}
			return null;
		}
		#endregion

		#region 置換文字列
		/// <summary>
		/// Replaces all stored pairs. Existing pairs are cleared first, then only rows with both a
		/// non-empty from and a non-empty to are added, without trimming.
		/// </summary>
		public static void setReplace(Settings setting, System.Windows.Forms.DataGridView grid)
		{
			setting.clearReplaceSet();
			for(int i = 0; i < (grid.Rows.Count - 1); i++) {
				DataGridViewRow row = grid.Rows[i];
				string from = (string)row.Cells[REPLACEGRID_COL_FROM].Value;
				string to = (string)row.Cells[REPLACEGRID_COL_TO].Value;
				if(from != null && 0 < from.Length && to != null && 0 < to.Length){
					setting.addReplaceSet(from, to);
				}
			}
		}
		#endregion
			#region put
		public static void putTagAttr(SiteSetting setting, System.Windows.Forms.DataGridView grid)
		{
			// Each put method clears the grid first, so repeated calls do not duplicate rows. It
			// then adds one row per stored item in index order.
			grid.Rows.Clear();
			for (int i = 0; i < setting.getTagCount(); i++) {
				grid.Rows.Add(setting.getTagAttr(i));
			}
		}

		public static void putSaveStrStart(SiteSetting setting, System.Windows.Forms.DataGridView grid)
		{
			grid.Rows.Clear();
			for (int i = 0; i < setting.getSaveStrStartCount(); i++) {
				grid.Rows.Add(new Object[] { setting.getSaveStrStart(i) });
			}
		}
		public static void putSaveStrEnd(SiteSetting setting, System.Windows.Forms.DataGridView grid)
		{
			grid.Rows.Clear();
			for (int i = 0; i < setting.getSaveStrEndCount(); i++) {
				grid.Rows.Add(new Object[] { setting.getSaveStrEnd(i) });
			}
		}
		public static void putIgnoreStrStart(SiteSetting setting, System.Windows.Forms.DataGridView grid)
		{
			grid.Rows.Clear();
			for (int i = 0; i < setting.getIgnoreStrStartCount(); i++) {
				grid.Rows.Add(new Object[] { setting.getIgnoreStrStart(i) });
			}
		}
		public static void putIgnoreStrEnd(SiteSetting setting, System.Windows.Forms.DataGridView grid)
		{
			grid.Rows.Clear();
			for (int i = 0; i < setting.getIgnoreStrEndCount(); i++) {
				grid.Rows.Add(new Object[] { setting.getIgnoreStrEnd(i) });
			}
		}
		#endregion

		/// <summary>
		/// Places symbol, width and height in the cells named by the column fields, so
		/// getPixRestriction can read them back from the same positions.
		/// </summary>
		public static void putPixRestriction(SiteSetting setting, System.Windows.Forms.DataGridView grid)
		{
			grid.Rows.Clear();
			for(int i = 0; i < setting.getPixRestrictionCount(); i++){
				Object[] cells = new Object[3];
				SiteSetting.PixRestriction pix = setting.getPixRestriction(i);
				cells[PIXGRID_COL_EQSYMBOL] = pix.getSymbol();
				cells[PIXGRID_COL_WIDTH] = pix.getWidth();
				cells[PIXGRID_COL_HEIGHT] = pix.getHeight();
				grid.Rows.Add(cells);
			}
		}

		/// <summary>
		/// Fills the from and to cells at the positions setReplace reads, so a save after a load
		/// keeps each pair.
		/// </summary>
		public static void putReplace(Settings setting, System.Windows.Forms.DataGridView grid)
		{
			grid.Rows.Clear();
			for(int i = 0; i < setting.countReplaceSet(); i++){
				Object[] cells = new Object[2];
				Settings.ReplaceSet rset =setting.getReplaceSet(i);
				cells[REPLACEGRID_COL_FROM] = rset.from;
				cells[REPLACEGRID_COL_TO] = rset.to;
				grid.Rows.Add(cells);
			}
		}

	}
}
