/*
 * Lets a grid cell that holds a scaled integer be edited through a NumericUpDown laid over the
 * grid, and builds the cell's tooltip text. BeginEdit creates the control on first use, shows the
 * stored value as text and forwards the starting key. The control's key and leave handlers call
 * the endEditCell delegate. EndEdit turns the shown decimal back into an integer, writes it
 * through the edit data manager and refreshes the row's default flags through RowController.
 * Stored values are scaled by 10 to the power DecimalPlaces, so 125 with two places shows as 1.25.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Globalization;
using MEXE02CommonLib;
using AxMSFlexGridLib;

namespace WaveLib
{
	/// <summary>
	/// NumericUpDownを操作するクラス
	/// </summary>
	public class ValueCellInfo : CellInfo
	{
		/// <summary>
		/// 値セルのコントロール
		/// </summary>
		protected NumericUpDown numericUpDown;

		/// <summary>
		/// 表示文字列の小数点以下の桁数
		/// </summary>
		protected int decimalPlaces;

		/// <summary>
		/// 最小値
		/// </summary>
		protected int min;

		/// <summary>
		/// 最大値
		/// </summary>
		protected int max;

		/// <summary>
		/// 単位
		/// </summary>
		protected string unitText = "";

		/// <summary>
		/// コントロールフォント
		/// </summary>
		protected Font controlFont;

		/// <summary>
		/// 値編集フラグ
		/// </summary>
		protected bool editingFlg;

		/// <summary>
		/// 単位の左に付ける記号
		/// </summary>
		protected string unitMarkLeft = "";

		/// <summary>
		/// 単位の右に付ける記号
		/// </summary>
		protected string unitMarkRight = "";

		/// <summary>
		/// 単位説明文
		/// </summary>
		protected string unitRangeLabel = "";

		/// <summary>
		/// 表示桁補正
		/// </summary>
		protected string modifierText = "";

		/// <summary>
		/// 範囲表示の記号
		/// </summary>
		protected string rangeMarkLabel = "";

		/// <summary>
		/// 出力を禁止する値を含む範囲のリスト
		/// </summary>
		protected List<string> invalidRangeList = new List<string>();

		/// <summary>
		/// データ毎の補足情報リスト
		/// </summary>
		protected Dictionary<string, string> dataSupplementList = new Dictionary<string, string>();

		/// <summary>
		/// 補足情報の区切り記号
		/// </summary>
		protected string rangeSupplementMark = "";


		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="viewManagerName">ビューマネージャー名</param>
		/// <param name="editDataMan">更新対象のデータアクセサー</param>
		/// <param name="rowCon">行制御クラス</param>
		public ValueCellInfo(string viewManagerName, IEditDataManager editDataMan, RowController rowCon) : base( viewManagerName,  editDataMan,  rowCon )
		{
		}

		/// <summary>
		/// 単位（パラメータから設定する時）
		/// </summary>
		public virtual string UnitText
		{
			// With unit "ms" and marks "[" and "]", this returns " [ms]". An empty unit gives ""
			// even when marks are set.
			protected get{ 
				if (unitText == "") {
					return "";
				}
				return " " + unitMarkLeft + unitText + unitMarkRight;
			}
			set{
				unitText = value;
			}
		}

		/// <summary>
		/// 単位の左に付ける記号
		/// </summary>
		public string UnitMarkLeft
		{
			set{ unitMarkLeft = value; }
		}

		/// <summary>
		/// 単位の右に付ける記号
		/// </summary>
		public string UnitMarkRight
		{
			set{ unitMarkRight = value; }
		}

		/// <summary>
		/// 単位説明文
		/// </summary>
		public string UnitRangeLabel
		{
			set{ unitRangeLabel = value; }
		}

		/// <summary>
		/// 表示桁補正
		/// </summary>
		public string ModifierText
		{
			set{ modifierText = value; }
		}

		/// <summary>
		/// 範囲表示の記号
		/// </summary>
		public string RangeMarkLabel
		{
			set{ rangeMarkLabel = value; }
		}

		/// <summary>
		/// データ毎の補足情報リスト
		/// </summary>
		public string DataSupplement
		{
			set{
				// "3:note|5-9:other" adds the keys "3-3" and "5-9". Items without ':' are skipped,
				// and text after a second ':' is dropped. Dictionary.Add throws if the same range
				// is given twice, and entries build up across assignments.
				foreach(string dataRange in value.Split('|')){
					string[] separator = dataRange.Split(':');
					if(separator.Length>1){
						string multiDateRange = separator[0].Contains("-") ? separator[0] : separator[0] + "-" + separator[0];
						dataSupplementList.Add(multiDateRange,separator[1]);
					}
				}
			}
		}

		/// <summary>
		/// 出力を禁止する値を含む範囲のリスト
		/// </summary>
		public string InvalidRange
		{
			set{
				// "5|10-20|" adds "5-5" and "10-20". Empty items, such as one after a trailing
				// '|', are skipped.
				foreach(string item in value.Split('|')){
					if(item!=""){
						string itemRange = item.Contains("-") ? item : item + "-" + item;
						invalidRangeList.Add(itemRange);
					}
				}
			}
		}

		/// <summary>
		/// 補足情報の区切り記号
		/// </summary>
		public string RangeSupplementMark
		{
			set{ rangeSupplementMark = value; }
		}

		/// <summary>
		/// 表示桁数プロパティ
		/// </summary>
		public virtual int DecimalPlaces
		{
			get{return decimalPlaces;}
			set{decimalPlaces = value;}
		}

		/// <summary>
		/// セル編集を開始する
		/// </summary>
		/// <param name="axMSFlexGrid">値を表示するMSFlexGrid</param>
		/// <param name="key">押されたキー</param>
		/// <param name="endEditCell">編集終了後の動作のデリゲートの指定</param>
		/// <returns>成功なら true, 失敗なら false</returns>
		public override bool BeginEdit(AxMSFlexGrid axMSFlexGrid, Keys key, EndEditCell endEditCell)
		{
			// 値編集フラグON
			editingFlg = true;

			// Reset so an error from an earlier edit is not reported for this one.
			lastError = 0;

			// MSFlexGridの設定
			this.axMSFlexGrid = axMSFlexGrid;
			this.endEditCell = endEditCell;

			// まだコントロールが作成されていなかったら作成する
			if (numericUpDown == null) {
				// The control is made once and reused. Min, Max, DecimalPlaces and ControlFont
				// must be set before the first edit, because CreateControl reads them.
				CreateControl();
			}
			// An out-of-range value makes ConvertToViewData return "". Convert.ToDecimal then
			// throws, so the catch reports the failure and the control is never shown.
			try {
				// コントロールに現在値を表示
				decimal tmp = Convert.ToDecimal(ConvertToViewData(data));
				numericUpDown.Value = tmp;
			
				// Grid cell sizes go through ConvertUtil before they are used as pixel sizes. The
				// location is shifted up and left by three border widths.
				numericUpDown.Width = ConvertUtil.ConvertToPixel(numericUpDown, this.axMSFlexGrid.CellWidth);
				int borderSize = SystemInformation.BorderSize.Width*3;
				numericUpDown.Location =
					new Point(ConvertUtil.ConvertToPixel(numericUpDown, this.axMSFlexGrid.CellLeft) - borderSize,
					          ConvertUtil.ConvertToPixel(numericUpDown, axMSFlexGrid.CellTop) - borderSize);
				numericUpDown.Visible = true;

				// コントロール追加
				this.axMSFlexGrid.Controls.Add(numericUpDown);

				// フォーカスをコントロールへ移す
				numericUpDown.Focus();
				// The key that started the edit is replayed into the control, so typing a digit on
				// the grid starts the edit with that digit.
				SendKeyToNumericUpDown(key);
			}
			catch {
				// 現在値を表示できなかった場合
				SetLastError(2562);
				editingFlg = false;
				return false;
			}

			// 値編集フラグOFF
			editingFlg = false;
			return true;
		}

		/// <summary>
		/// コントロールへキーメッセージ送信
		/// </summary>
		/// <param name="key">押されたキー</param>
		public virtual void SendKeyMessage(Keys key)
		{
			// セル編集中（コントロールがアクティブになる前）にここに処理が来たら
			// コントロールへSendKeysのメッセージを送ると意味不明のメッセージが送信される
			// これを避けるために編集フラグがOFFになるまで待つ
			while (editingFlg) {
				// Pumps messages until BeginEdit clears editingFlg, so keys are not sent before
				// the control is ready.
				Application.DoEvents();
			}

			// コントロールにフォーカスを移す
			numericUpDown.Focus();

			// キーが Enter のときはそのまま送信し、他のキーは入力値として送信する
			// メッセージ送信
			if (key == Keys.Return) {
				// Keys.Return is 13, so this sends a carriage return to the focused control.
				SendKeys.SendWait(((char)((int)key)).ToString());
			}else{
				SendKeyToNumericUpDown(key);
			}
		}

		/// <summary>
		/// NumericUpDownコントロールへキーメッセージ送信
		/// </summary>
		/// <param name="key">押されたキー</param>
		protected virtual void SendKeyToNumericUpDown(Keys key)
		{
			// データ番号キー(48 ～ 57 : 0キー～9キーの時)の処理
			if (((int)key >= 48) && ((int)key <= 57)) {
				// Selecting the whole text makes the sent character replace the value instead of
				// being inserted into it.
				numericUpDown.Select(0, numericUpDown.Value.ToString().Length + decimalPlaces + 1);	// 表示内容を選択状態にして入力のキーで編集する
				SendKeys.SendWait(((char)((int)key)).ToString());
				return;
			}

			// テンキー(96 ～ 105 : テンキーの時)の処理
			if (((int)key >= 96) && ((int)key <= 105)) {
				numericUpDown.Select(0, numericUpDown.Value.ToString().Length + decimalPlaces + 1);	// 表示内容を選択状態にして入力のキーで編集する
				// Numpad keys are 96 to 105. Subtracting 48 maps them to the characters '0' to
				// '9'; for example NumPad5, which is 101, becomes 53, which is '5'.
				SendKeys.SendWait(((char)(Convert.ToInt32(key)-48)).ToString());
				return;
			}

			// 小数点(Decimal or OemPeriod の時)の処理
			if ((key == Keys.Decimal) || (key == Keys.OemPeriod)) {
				numericUpDown.Select(0, numericUpDown.Value.ToString().Length + decimalPlaces + 1);	// 表示内容を選択状態にして入力のキーで編集する
				char[] decimalChar = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator.ToCharArray();
				// Only the first character of the culture's decimal separator is sent. The braces
				// make SendKeys send it literally.
				SendKeys.SendWait("{"+decimalChar[0].ToString()+"}");
				return;
			}

			// マイナス記号(Subtract  or OemMinus の時)の処理
			if ((key == Keys.Subtract) || (key == Keys.OemMinus)) {
				numericUpDown.Select(0,numericUpDown.Value.ToString().Length + decimalPlaces + 1);	// 表示内容を選択状態にして入力のキーで編集する
				char[] negativeChar = CultureInfo.CurrentCulture.NumberFormat.NegativeSign.ToCharArray();
				// Only the first character of the culture's negative sign is sent. Keys that match
				// none of these branches are ignored.
				SendKeys.SendWait("{"+negativeChar[0].ToString()+"}");
				return;
			}
		}

		/// <summary>
		/// NumericUpDownコントロールへフォーカスを移す
		/// </summary>
		public virtual void SetForcusToNumericUpDown()
		{
			numericUpDown.Focus();
		}

		/// <summary>
		/// MSFlexGridの表示文字列を本来のデータに変換する
		/// </summary>
		/// <param name="viewData">MSFlexGridの表示文字列</param>
		/// <returns>変換後のデータ</returns>
		public override int ConvertToDocData(string viewData)
		{
			lastError = 0;

			if (viewData.Equals("")) {
				// An empty string is an error. The 0 returned is only meaningful when lastError is
				// still 0.
				SetLastError(4864);
				return 0;
			}

			string nds = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
			string nns = CultureInfo.CurrentCulture.NumberFormat.NegativeSign;
			char[] decimalChar = nds.ToCharArray();
			char[] negativeChar = nns.ToCharArray();
			// プラス符号を取り除く
			viewData = viewData.Replace("+", " ");
			viewData = viewData.Trim();

			foreach (char c in viewData.ToCharArray()) {
				// Only digits and the first characters of the decimal separator and negative sign
				// are allowed. "1e3" or "1,000" are rejected.
				if ((!char.IsDigit(c)) && (c != decimalChar[0]) && (c != negativeChar[0])) {
					SetLastError(4864);
					return 0;
				}
			}

			decimal radix = Convert.ToDecimal(Math.Pow(10, decimalPlaces));

			// Scales back to the stored integer. For example, "1.235" with two places gives 123.5,
			// which rounds away from zero to 124.
			return (int)Math.Round(Convert.ToDecimal(viewData) * radix, MidpointRounding.AwayFromZero);
		}

		/// <summary>
		/// 本来のデータをMSFlexGridの表示文字列にする
		/// </summary>
		/// <param name="docData">本来のデータ</param>
		/// <returns>MSFlexGridの表示文字列</returns>
		public override string ConvertToViewData(int docData)
		{
			lastError = 0;
			// The range check uses the stored integer bounds, before scaling.
			if (docData < min || docData > max) {
				SetLastError(4868);
				return "";
			}

			string tmp = "";
			if (decimalPlaces > 0) {
				double d = (double)docData / Math.Pow(10, decimalPlaces);
				string format = "F" + decimalPlaces.ToString();
				// 125 with two places gives 1.25 formatted "F2", which is "1.25" with the current
				// culture's separator.
				tmp = d.ToString(format);
			}else{
				tmp = docData.ToString();
			}
			return tmp;
		}

		/// <summary>
		/// セル編集を終了する
		/// </summary>
		/// <returns>成功なら true, 失敗なら false</returns>
		public override bool EndEdit()
		{
			// 戻り値の初期化
			bool ret = false;
			// Null when BeginEdit never ran for this cell, so there is no control to read.
			if (axMSFlexGrid == null) {
				return ret;
			}

			// コントロールを非表示にする
			numericUpDown.Visible = false;

			// Every path after this point reaches ResumeLayout.
			viewController.SuspendLayout(false, false);

			// 四捨五入して、小数点以下の桁数を制御する
			string format = "F" + decimalPlaces.ToString();
			// Formatting with "F" and DecimalPlaces rounds the control's value to the shown number
			// of places before it is converted back.
			string cellValue =  numericUpDown.Value.ToString(format);

			if (isCancel == false) {
				// 表示文字から本来のデータを作成
				int docData = ConvertToDocData(cellValue);
				ret = true;
				// An unparsable value leaves ret false and the stored data unchanged.
				if (lastError != 0) {
					// セルの中身が不正
					ret = false;
				}else{
					// データを変更してみる
					if (data != docData) {
						// When the value did not change, nothing is written and ret stays true.
						ret = editDataMan.SetValue(gid, docData);

						if (ret == false) {
							// The error is taken from the data manager. This cast requires
							// editDataMan to be a DataManagerBaseImpl.
							lastError = ((DataManagerBaseImpl)editDataMan).LastError;
						}else{
							// 変更後は変更後のデータから再設定
							data = editDataMan.GetValue(gid);
							cellValue = ConvertToViewData(data);
							// Row and col count from the first non-fixed cell, so the grid's fixed
							// rows and columns are added.
							axMSFlexGrid.set_TextMatrix(row + axMSFlexGrid.FixedRows, col + axMSFlexGrid.FixedCols, cellValue);
							// 規定値フラグテーブルの更新
							if (rowCon != null) {
								rowCon.UpdateIsDefault(row, col, IsDefault, axMSFlexGrid);
							}
						}

						// セル色の更新
						UpdateEditCellColor();
					}
				}
			}else{
				// A cancelled edit only clears the flag. The control's value is dropped and ret
				// stays false.
				isCancel = false;
			}

			viewController.ResumeLayout();

			return ret;
		}

		/// <summary>
		/// コントロールのフォントを書くプロパティ
		/// </summary>
		/// <value>The control font.</value>
		public override Font ControlFont
		{
			set{ controlFont = value;}
		}

		/// <summary>
		/// コントロールの高さを取得するプロパティ
		/// </summary>
		/// <value>The controll hight.</value>
		public override int ControllHight
		{
			get{
				NumericUpDown dmy = new NumericUpDown();
				// Uses the same enlarged font as CreateControl, so the throwaway control measures
				// the height the real one will have. ControlFont must be set first.
				Font font = new Font(controlFont.FontFamily, (controlFont.Size + 1.5f), controlFont.Style);
				dmy.Font = font;
				return dmy.Height;
			}
		}

		/// <summary>
		/// ビューマネージャーを通じて、各ビューがカーソルオーバー時に表示するチップヘルプのテキストを取得する
		/// </summary>
		/// <param name="maxRenderingWidth">最大許容横幅</param>
		/// <returns></returns>
		public override string GetCellTips(int maxRenderingWidth)
		{
			// A non-empty result is cached and returned as is. An empty result is rebuilt on every
			// call.
			if(cellTipsStr != ""){
				return cellTipsStr;
			}

			cellTipsStr += GetGidInfomationForDegugMode();

			if(unitRangeLabel!=""){
				// 1単位あたりの値を表示
				string data = ValueConvertToTipsDetailsText(1, modifierText);
				cellTipsStr += (unitRangeLabel + data + UnitText);
			}

			if(rangeLabel != "" && rangeMarkLabel != ""){
				// 最小・最大の表記（特定範囲の除外を含む）
				string max = ValueConvertToTipsDetailsText(Max, modifierText);
				string min = ValueConvertToTipsDetailsText(Min, modifierText);

				// Maps the start of each range to its end, beginning with the single range Min to
				// Max.
				Dictionary<int, int> rangeList = new Dictionary<int, int>();
				rangeList.Add(Min, Max);
				foreach(string item in invalidRangeList){
					int splitMin = Min;
					int splitMax = Max;
					string[] range = item.Split('-');
					string m = range.Length>=1 ? range[0] : "";
					// Each invalid item is read as "low-high". Its range is split out and then
					// removed, so with 0 to 100 and "10-20" the list becomes 0→9 and 21→100.
					int.TryParse(range.Length>=2 ? range[1] : "", out splitMax);
					int.TryParse(m, out splitMin);
					rangeList = SplitValueRange(splitMin, splitMax, rangeList);
					rangeList.Remove(splitMin);	// 出力を禁止する値は表示しない
				}
				if(max!="" || min!=""){
					string str = "";
					foreach(int keyData in rangeList.Keys){
						// The first entry starts a new line with rangeLabel, and later ones are
						// joined with ", ". Entries follow the dictionary's enumeration order.
						str += str=="" ? "\r\n" + rangeLabel : ", ";
						str += ValueConvertToTipsDetailsText(keyData, modifierText);
						// A one-value range prints once. Otherwise the range prints as low,
						// rangeMarkLabel, high, then the unit.
						str += (keyData == rangeList[keyData] ? "" : rangeMarkLabel + ValueConvertToTipsDetailsText(rangeList[keyData], modifierText)) + UnitText;
					}
					cellTipsStr += str;
				}

				// データ個別記載の情報
				foreach(string item in dataSupplementList.Keys){
					int splitMin = Min;
					int splitMax = Max;
					// The split happens only before a '-' that follows a digit. "10-20" gives "10"
					// and "-20", and "-5--2" gives "-5" and "--2". The leading '-' of the second
					// part is then cut off.
					string[] range = Regex.Split(item,"(?=-)(?<=\\d)");
					string m = null;
					string splitMaxStr = null;
					if(range.Length==1){	// 数値指定の場合
						m = range[0];
						splitMaxStr = m;
					}else if(range.Length==2){
						m = range[0];
						splitMaxStr = range[1].Substring(1);	//マイナス記号の分を削る
					}
					int.TryParse(splitMaxStr, out splitMax);
					int.TryParse(m, out splitMin);
					// Each supplement range gets its own entry. With 0 to 100, "5-9" gives 0→4,
					// 5→9 and 10→100.
					rangeList = SplitValueRange(splitMin, splitMax, rangeList);
				}
				string cellTipsRange = "";
				List<int> rangeKeys = new List<int>();
				foreach(int splitMin in rangeList.Keys){
					rangeKeys.Add(splitMin);
				}
				// Sorted so the supplement lines come out in ascending value order.
				rangeKeys.Sort();
				for(int cnt=0; cnt<rangeKeys.Count; cnt++){
					int splitMin = rangeKeys[cnt];
					string tips = "";
					string minStr = ValueConvertToTipsDetailsText(splitMin, modifierText);
					string maxStr = rangeList[splitMin]==splitMin ? "" : ValueConvertToTipsDetailsText(rangeList[splitMin], modifierText);
					if(maxStr == ""){
						tips += minStr + UnitText;
					}else{
						tips += minStr + rangeMarkLabel + maxStr + UnitText;
					}

					// 該当範囲に付随するデータ個別記載の情報（説明文）
					string itemStr = GetSupplementText(splitMin);
					// Only ranges whose start value has supplement text are listed, one per line.
					if(!itemStr.Equals("")){
						tips += rangeSupplementMark + itemStr;
						cellTipsRange += (cellTipsRange=="" ? tips : "\r\n" + tips);
					}
				}
				cellTipsStr += (cellTipsRange == "" ? "" : "\r\n" + cellTipsRange);
			}

			// デフォルトvalue
			if(initValueLabel != ""){
				// 初期値
				string data = ValueConvertToTipsDetailsText(Defdata, modifierText);
				// 該当範囲に付随するデータ個別記載の情報（説明文）
				string itemStr = GetSupplementText(Defdata);
				// The default value also gets its supplement text, if it lies in a supplement
				// range.
				data = itemStr=="" ? data : data + rangeSupplementMark + itemStr;
				if(!data.Equals("")){
					cellTipsStr += ("\r\n" + initValueLabel + data + UnitText);
				}
			}

			return cellTipsStr;
		}

		/// <summary>
		/// 指定した値の範囲から、特定値を除いた分割範囲を求める
		/// </summary>
		/// <param name="splitMin">除外範囲の下限値</param>
		/// <param name="splitMax">除外範囲の上限値</param>
		/// <param name="rangeList">現在の値の範囲</param>
		/// <returns></returns>
		protected Dictionary<int, int> SplitValueRange(int splitMin, int splitMax, Dictionary<int, int> rangeList)
		{
			// The copy is edited while the original is enumerated, because a Dictionary cannot
			// change during foreach.
			Dictionary<int, int> tmpList = new Dictionary<int, int>(rangeList);
			foreach(KeyValuePair<int, int> planA in rangeList){
				// もし分割範囲Planが既設範囲の中に入っていれば、新たな範囲を作る
				if(planA.Key<=splitMin && planA.Value>=splitMax){
					// プランＡの上限値を分割範囲の下限値マイナス１とし、プランＢ、プランＣで新たな範囲を作る
					int planAMin = planA.Key>(splitMin-1) ? splitMin : splitMin-1;
					int planBMin = splitMin;
					int planBMax = splitMax;
					int planCMin = planA.Value>(splitMax+1) ? splitMax+1 : splitMax;
					int planCMax = planA.Value;
					tmpList[planA.Key] = planAMin;
					if(!tmpList.ContainsKey(planBMin)){
						tmpList.Add(planBMin, planBMax);
					}else{
						tmpList[planBMin] = planBMax;
					}
					// When the split reaches the range end, no tail part is added. For 0→100 split
					// at 90-100, the result is 0→89 and 90→100.
					if(!tmpList.ContainsKey(planCMin) && planCMin!=planBMax){
						tmpList.Add(planCMin, planCMax);
					}
					// Only the first range that fully contains the split range is divided. A split
					// that spans two ranges changes nothing.
					break;
				}
			}
			return tmpList;
		}

		/// <summary>
		/// 指定した値に該当するデータ個別記載の情報を取得する
		/// </summary>
		/// <param name="targetValue">対象の値</param>
		/// <returns>該当する情報（無ければ空文字列）</returns>
		protected string GetSupplementText(int targetValue)
		{
			string range = "";
			foreach(string item in dataSupplementList.Keys){
				int splitMin = 0;
				int splitMax = 0;
				string[] range2 = Regex.Split(item,"(?=-)(?<=\\d)");
				string splitMinStr = null;
				string splitMaxStr = null;
				if(range2.Length==1){	// 数値指定の場合
					splitMinStr = range2[0];
					splitMaxStr = splitMinStr;
				}else if(range2.Length==2){
					splitMinStr = range2[0];
					splitMaxStr = range2[1].Substring(1);	//マイナス記号の分を削る
				}
				// Keys that do not parse are skipped. The text returned comes from the first
				// range, in enumeration order, that contains targetValue.
				if(int.TryParse(splitMinStr, out splitMin) && int.TryParse(splitMaxStr, out splitMax) &&
					splitMin<=targetValue && targetValue<=splitMax){
					range = dataSupplementList[item];
					break;
				}
			}
			return range;
		}

		/// <summary>
		/// 表示桁補正後のtips詳細表示用テキストを取得する
		/// </summary>
		/// <param name="value">取得する値</param>
		/// <returns></returns>
		public override string ValueConvertToTipsDetailsText(int value, string valueModify = "")
		{
			string ret = "";
			if(modifierText != ""){
				// A non-empty modifierText hands the formatting to the base class. Otherwise
				// valueModify is not used.
				ret = base.ValueConvertToTipsDetailsText(value, valueModify);
			}else{
				if(decimalPlaces > 0){
					double d = (double)value / Math.Pow(10, decimalPlaces);
					string format = "F" + decimalPlaces.ToString();
					ret = d.ToString(format);
				}else{
					ret = value.ToString();
				}
				// For example, 123456 with two places becomes "1234.56". StringToValueFormat then
				// gives it group separators, such as "1,234.56" in a culture using ',' and '.'.
				ret = StringToValueFormat(ret);
			}
			return ret;
		}

		/// <summary>
		/// 文字列を引数のフォーマットに従い変換する<br/>
		/// ※NumericUpDownの変換方式を模倣
		/// </summary>
		/// <param name="valueStr">文字列化された値</param>
		/// <param name="format">変換書式</param>
		/// <returns>指定したプレフィックスで変換された値を文字列化したもの</returns>
		protected virtual string StringToValueFormat(string valueStr, string format = "N")
		{
			decimal d;
			if(!decimal.TryParse(valueStr, out d)){
				return "";
			}
			string decPoint = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
			string decPointStr = d.ToString();
			// The number of digits after the separator sets the precision. "1234.56" gives "N2",
			// and "1234" gives "N0".
			string[] range = decPointStr.Split(new string[] { decPoint }, StringSplitOptions.RemoveEmptyEntries);
			if(range.Length==2){
				decPointStr = range[1];
			}else if(range.Length==1){
				decPointStr = "";
			}else{
				// Any other split count returns the plain decimal text, with no group separators.
				return decPointStr;
			}
			if(format != null){
				return d.ToString(format + decPointStr.Length.ToString());
			}
			return d.ToString();
		}

		/// <summary>
		/// 最小値プロパティ
		/// </summary>
		public virtual int Min
		{
			get{return min;}
			set{
				min = value;
				// maxLengthString keeps the longer text of Min or Max. For example, -1000 has five
				// characters, which beats 500.
				if (maxLengthString.Length < min.ToString().Length) {
					// キャンセルボタンサイズの調整用に文字を大きいほうに設定しておく
					maxLengthString = min.ToString();
				}
			}
		}

		/// <summary>
		/// 最大値プロパティ
		/// </summary>
		public virtual int Max
		{
			get{return max;}
			set{
				max = value;
				if (maxLengthString.Length < max.ToString().Length) {
					// キャンセルボタンサイズの調整用に文字を大きいほうに設定しておく
					maxLengthString = max.ToString();
				}
			}
		}

		/// <summary>
		/// NumericUpDownKeyDownイベント
		/// </summary>
		/// <param name="sender">this</param>
		/// <param name="e">キーイベントクラス</param>
		protected virtual void OnNumericUpDownKeyDown(Object sender, KeyEventArgs e)
		{
			if (axMSFlexGrid == null) {
				return;
			}

			// 押されたキーの取得
			Keys key = e.KeyCode;
			switch (key) {
				// キーが Enter, Esc のときは MSFlexGrid にフォーカスをあわせて、編集終了させる
				// キーが Enter, Esc 以外のときはここではなにもしない
				case Keys.Return:
					axMSFlexGrid.Focus();
					// Focus goes back to the grid before the delegate is told that the edit ended
					// with Enter.
					endEditCell(CellInfoResult.Enter);
					break;
				// エスケープキークリック
				case Keys.Escape:
					// Setting isCancel first makes EndEdit drop the typed value.
					isCancel = true;
					axMSFlexGrid.Focus();
					endEditCell(CellInfoResult.Cancel);
					break;
			}
			return;
		}

		/// <summary>
		/// NumericUpDownKeyPressイベント
		/// </summary>
		/// <param name="sender">this</param>
		/// <param name="e">キーイベントクラス</param>
		protected virtual void OnNumericUpDownKeyPress(Object sender, KeyPressEventArgs e)
		{
			if (axMSFlexGrid == null) {
				return;
			}

			// 入力されたキーが '.' 以外の時はなにもしない
			char[] compareChar = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator.ToCharArray();
			// Only when the culture's separator is not '.': the '.' key is swallowed and the
			// culture's separator is sent in its place.
			if ((e.KeyChar == '.') && (e.KeyChar != compareChar[0])) {
				// OSの小数点記号に置き換える
				SendKeys.SendWait("{"+compareChar[0].ToString()+"}");
				// 現在のキーをなかったことにする
				e.Handled = true;
			}
		}

		/// <summary>
		/// NumericUpDownLeaveイベント
		/// </summary>
		/// <param name="sender">this</param>
		/// <param name="e">イベント情報オブジェクト</param>
		protected virtual void OnNumericUpDownLeave(Object sender, EventArgs e)
		{
			// Losing focus also ends the edit, with the Leave result.
			endEditCell(CellInfoResult.Leave);
		}

		/// <summary>
		/// コントロールを作成する
		/// </summary>
		protected virtual void CreateControl()
		{
			// NumericUpDownコントロールを作成
			numericUpDown = new NumericUpDown();

			// キー入力、フォーカスが外れた時のイベント登録
			numericUpDown.KeyDown +=new KeyEventHandler(OnNumericUpDownKeyDown);
			// The handlers are attached only here, and this runs once per control, so they are not
			// added twice.
			numericUpDown.Leave +=new EventHandler(OnNumericUpDownLeave);
			numericUpDown.KeyPress +=new KeyPressEventHandler(OnNumericUpDownKeyPress);

			// 「設置位置」を「中」に設定
			numericUpDown.TextAlign = HorizontalAlignment.Center;

			// 最小値の設定
			decimal tmp = Convert.ToDecimal(min) / Convert.ToDecimal(Math.Pow(10, decimalPlaces));
			// The bounds are scaled down to display units. Min 5 and max 500 with one place give
			// 0.5 and 50.0.
			numericUpDown.Minimum = tmp;
			// 最大値の設定
			tmp = Convert.ToDecimal(max) / Convert.ToDecimal(Math.Pow(10, decimalPlaces));
			numericUpDown.Maximum = tmp;
			// 表示桁数設定
			numericUpDown.DecimalPlaces = decimalPlaces;

			// キーが押されたときの増減値
			decimal increment = decimal.One / Convert.ToDecimal(Math.Pow(10, decimalPlaces));
			// One step is one stored unit, for example 0.1 with one decimal place.
			numericUpDown.Increment = increment;

			//コントロールフォントより少し大きくする
			Font font = new Font(controlFont.FontFamily, (controlFont.Size + 1.5f), controlFont.Style);
			numericUpDown.Font = font;
		}

		/// <summary>
		/// エラーコードの作成
		/// </summary>
		private int GetLastError(int errorCode)
		{
			// Each class adds its own fixed offset to a local code, so the same local code from
			// different classes gives different LastError values.
			return errorCode + 268435456 + 8388608;
		}

		/// <summary>
		/// 最新エラーコードの保持
		/// </summary>
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
