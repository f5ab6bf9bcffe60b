/*
 * Health insurance society dictionary whose CSV data is stored as a string resource inside a DLL
 * in the shared common application data folder. ReadFile loads that assembly and reads the
 * resource. It drops rows whose end date is before today, or before a test date from an adjacent
 * .config file, unless expired rows are wanted. It then fills m_DataList with ID, name and
 * validity range, and SearchTermById exposes that range.
 */
using System;
using System.Collections.Generic;
using System.Text;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.TextFileTools;
using System.IO;
using System.Resources;
using System.Reflection;

namespace TORMETO.Pay.ClTools.DenshiShinsei
{
	/// <summary>
	/// マイナ健保用健保組合辞書
	/// e-Govオフィシャルサイトから提供されている
	/// 「健康保険組合情報」に、
	/// いくつかの加工を施したものです
	/// 【加工箇所】
	/// ・CSVをExcelで開いて文字コードをUTF-8からシフトJISに変更
	/// ・項目名行の削除
	/// ・有効期間情報を含める
	/// </summary>
	public class MynaKenpoKumiaiDictionary : EGovSubmissionDestDictionaryBase, IEGovSubmissionDestDictionary
	{
		//有効期限の切れたデータも含むか
		private readonly bool m_ContainExpired;

		/// <summary>
		/// The base constructor runs first and checks the DLL path. That path does not depend on
		/// this field, so the flag can safely be stored afterwards.
		/// </summary>
		public MynaKenpoKumiaiDictionary(bool containExpired)
		{
			m_ContainExpired = containExpired;
		}

		protected override string DictionaryFileName
		{
			get
			{
				return "TORMETO.MynaKenpo.dll";
			}
		}

		public override bool UsesPref
		{
			get
			{
				return false;
			}
		}

		protected override string DictionaryFilePath
		{
			get
			{
				return System.IO.Path.Combine(
					Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "TORMETO", "Shared", this.DictionaryFileName);
			}
		}

		public IStartDateEndDate SearchTermById(string id)
		{
			if (m_DataList == null)
			{
				ReadFile();
			}
			return m_DataList.Find(be => be.Id == id);
		}

		protected override void ReadFile()
		{
			if (!File.Exists(this.DictionaryFilePath))
			{
				throw new TormetoFileIOException("以下のファイルが存在しません。" + System.Environment.NewLine + this.DictionaryFileName);
			}

			var asm = Assembly.LoadFrom(this.DictionaryFilePath);
			// The resource base name comes from the first manifest resource name with .resources
			// removed, so the DLL must list the wanted resource set first.
			var resourceN = new ResourceManager(
								asm.GetManifestResourceNames()[0].Replace(".resources", string.Empty), asm);
			//リソース中に格納している文字列データを取得
			var data = resourceN.GetString("MynaKenpoKumiai");

			var showDate = IntDate.Today;
			// The test date matters only when expired rows are filtered, so the .config file is
			// read only in that case.
			if (!this.m_ContainExpired) {
				//テスト用マシン日付を設定
				//「1.7.0 マイナ対応」サブシステムのINIファイルに設定された日付を参照する
				var iniFilePath = this.DictionaryFilePath + ".config";
				if (File.Exists(iniFilePath)) {
					var xmlReader = XmlConfigReader.FromFilePath(iniFilePath);
					try {
						var strDate = xmlReader.GetString("TestMachineDate", "");
						if (!string.IsNullOrEmpty(strDate)) {
							// The value must be an integer date in yyyyMMdd form. Any read or
							// parse failure is rethrown together with the config path.
							showDate = new IntDate(int.Parse(strDate));
						}
					}
					catch (Exception e) {
						throw new InvalidOperationException("テスト用マシン日付が不正です。yyyyMMdd形式で指定してください。" + System.Environment.NewLine + iniFilePath, e);
					}
				}
			}

			m_DataList = new List<BEEGovSubmissionDest>();
			using (var sr = new StringReader(data)) {
				sr.ReadLine();	//項目名行は読まない
				var parser = new TextLinePerser(TextFileSeparator.Comma);
				while (sr.Peek() > -1) {
					var line = sr.ReadLine();
					if (string.IsNullOrEmpty(line)) {
						continue;
					}
					//値はダブルコーテーションで囲まれている想定
					var arr = parser.Parse(line);
					// The columns used are index 1 for the start date, 2 for the end date, 3 for
					// the name and 7 for the ID. A row whose end date falls before showDate is
					// skipped, while one ending on showDate is kept.
					var endDate = new IntDate(DateTime.Parse(arr[2].Trim()));
					if (!this.m_ContainExpired && endDate < showDate) {
						//利用終了日 < 現在日
						continue;	//有効期限切れのデータは返さない
					}
					m_DataList.Add(new BEEGovSubmissionDest(
						arr[7].Trim(),	//IDは8番目の項目
						null,	//プロパティに都道府県を持たない
						arr[3].Trim(),	//Nameは4番目の項目
						new IntDate(DateTime.Parse(arr[1].Trim())),
						endDate
					));
				}
			}
		}
	}
}
