/*
 * Loads submission destinations from a text file in the application base directory into m_DataList
 * on the first lookup. It then answers prefecture lists and lookups by name or ID from that list.
 * Subclasses supply the file name and may change the path, turn off the prefecture column through
 * UsesPref, or replace ReadFile. The constructor checks that the file exists, and ReadFile checks
 * again when it runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.TextFileTools;
using System.IO;

namespace TORMETO.Pay.ClTools.DenshiShinsei {
	public abstract class EGovSubmissionDestDictionaryBase {
		protected List<BEEGovSubmissionDest> m_DataList;

		protected abstract string DictionaryFileName { get; }

		protected virtual string DictionaryFilePath {
			get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, this.DictionaryFileName); }
		}

		public EGovSubmissionDestDictionaryBase() {
			// This runs in the base constructor, so the virtual DictionaryFilePath is evaluated
			// before any subclass constructor body has set its fields.
			if (!File.Exists(this.DictionaryFilePath)) {
				throw new TormetoFileIOException("以下のファイルが存在しません。" + System.Environment.NewLine + this.DictionaryFileName);
			}
		}

		public virtual bool UsesPref {
			get { return true; }
		}

		public List<string> GetPrefList() {
			if (m_DataList == null) {
				ReadFile();
			}

			// When no prefecture column is read, every Pref is null, so this gives a single null
			// entry for a non-empty list.
			return m_DataList.Select(be => be.Pref).Distinct().ToList();
		}

		public List<BEEGovSubmissionDest> SearchByName(string pref, string name) {
			if (m_DataList == null) {
				ReadFile();
			}

			//都道府県
			var tmp = (System.Collections.Generic.IEnumerable<BEEGovSubmissionDest>)m_DataList;
			// An empty pref or name means no filter on that field, so passing null for both
			// returns every row as a new list.
			if (this.UsesPref && !string.IsNullOrEmpty(pref)) {
				tmp = tmp.Where(be => be.Pref == pref);
			}
			//name
			if (!string.IsNullOrEmpty(name)) {
				tmp = tmp.Where(be => StringTool.Contains(be.Name, name, DatabaseCollationType.Binary));
			}
			return tmp.ToList();
		}

		public BEEGovSubmissionDest SearchByName(string name) {
			if (m_DataList == null) {
				ReadFile();
			}
			// Exact-match lookups return the first matching row, or null when no row matches.
			return m_DataList.Find(be => be.Name == name);
		}

		public BEEGovSubmissionDest SearchById(string id) {
			if (m_DataList == null) {
				ReadFile();
			}
			return m_DataList.Find(be => be.Id == id);
		}

		protected virtual void ReadFile() {
			if (!File.Exists(this.DictionaryFilePath)) {
				throw new TormetoFileIOException("以下のファイルが存在しません。" + System.Environment.NewLine + this.DictionaryFileName);
			}
			m_DataList = new List<BEEGovSubmissionDest>();
			using (var file = new TextFileReader(this.DictionaryFilePath)) {
				file.Schemas.Add(new TextItemSchema() { ColumnNumber = 1, ItemType = TextItemType.String });
				file.Schemas.Add(new TextItemSchema() { ColumnNumber = 2, ItemType = TextItemType.String });
				// Column 3 is declared only when prefectures are used. In that case a row holds
				// ID, prefecture and name in that order; otherwise it holds ID and name.
				if (this.UsesPref) {
					file.Schemas.Add(new TextItemSchema() { ColumnNumber = 3, ItemType = TextItemType.String });
				}
				if (!file.Open()) {
					throw new TormetoFileIOException(file.LastError.ErrorMessage);
				}
				while (file.ReadLine()) {
					if (file.HasError) {
						throw new TormetoFileIOException(file.LastError.ErrorMessage);
					}
					if (this.UsesPref) {
						m_DataList.Add(new BEEGovSubmissionDest(
							file.Items[0].ConvertToString(),
							file.Items[1].ConvertToString(),
							file.Items[2].ConvertToString(),
							IntDate.Empty,
							IntDate.Empty
						));
					}
					else {
						m_DataList.Add(new BEEGovSubmissionDest(
							file.Items[0].ConvertToString(),
							null,
							file.Items[1].ConvertToString(),
							IntDate.Empty,
							IntDate.Empty
						));
					}
				}
			}
		}
	}
}
