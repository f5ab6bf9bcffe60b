/*
 * Wraps an e-Gov API tool: each operation builds a request XML document, passes its body to the
 * matching m_EGovApiTool call, and hands the resulting task to ExecuteCoreAsync or FindCoreAsync.
 * Those helpers await the task, turn an HttpRequestException into a connection error, load the
 * response into an XML document type, and copy its outcome into a BusinessResult. Batch applying
 * first builds per-condition file lists with CreateFileList and packs them into an in-memory zip.
 * It may save the zip locally, checks its size, and sends it Base64-encoded. Access keys arrive as
 * char arrays and become strings only at the API call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Shain;

namespace TORMETO.Pay.ClTools.DenshiShinsei
{
	class EGovProxy
	{
		/// <summary>
		/// One API tool instance is shared by every operation; its Config supplies both the
		/// test-mode flag and the local zip-save setting.
		/// </summary>
		readonly EGovApiTool m_EGovApiTool = new EGovApiTool();

		public virtual bool IsTestMode => m_EGovApiTool.Config.IsTestMode;

		/// <summary>
		/// Always false here; since it is virtual, a derived proxy can override it.
		/// </summary>
		public virtual bool IsDemoMode => false;

		public virtual async Task<BusinessResult> RegistUserIdAsync( string userId, X509Certificate2 cert )
		{
			var doc = new EGovUserIdXmlDocument();
			doc.CreateHttpBody( userId, cert );
			// The same document that built the request is passed along so ExecuteCoreAsync loads
			// the response into it.
			return await ExecuteCoreAsync( m_EGovApiTool.RegistUserIdAsync( doc.OuterXml ), doc ).ConfigureAwait( false );
		}

		/// <summary>
		/// On error, the code and message are copied and BusinessValue is left unset; otherwise the
		/// access key is read from the response.
		/// </summary>
		public virtual async Task<BusinessResult<char[]>> LoginAsync( string userId, X509Certificate2 cert )
		{
			var result = new BusinessResult<char[]>();

			var doc = new EGovLoginXmlDocument();
			doc.CreateHttpBody( userId, cert );
			var executeResult = await ExecuteCoreAsync( m_EGovApiTool.LoginAsync( doc.OuterXml ), doc ).ConfigureAwait( false );
			if ( executeResult.Status == BusinessStatus.Error )
			{
				result.SetErrorInfo( executeResult.ErrorCode, executeResult.ErrorMessage );
				return result;
			}

			// GetAccessKey works only here, after ExecuteCoreAsync has loaded the response into
			// this same document.
			result.BusinessValue = doc.GetAccessKey();

			return result;
		}

		/// <summary>
		/// Builds every file for each condition, zips them into one archive, and sends it in a
		/// single request; the result's Target is filled only when the send succeeds.
		/// </summary>
		public virtual async Task<BusinessEntityResult<BEDenshiShinseiApply>> BatchApplyAsync( char[] accessKey, List<BEDenshiShinseiApplyCondition> conditionList, List<X509Certificate2> certList )
		{
			var result = new BusinessEntityResult<BEDenshiShinseiApply>();

			var doc = new EGovApplyXmlDocument();
			// Each tuple pairs a folder name inside the zip with the files placed in that folder.
			var tupleList = new List<Tuple<string, List<BEDenshiShinseiAttachDocument>>>();
			conditionList.ForEach( condition =>
			{
				// SetKaisha is applied to the object returned by CloneBySerializer; when the
				// source is null or the cast fails, the variable is null and the ?. call is
				// skipped.
				var shakaiHoken = condition.ShakaiHoken?.CloneBySerializer() as Pay.BusinessEntity.Master.BEShakaiHoken;
                shakaiHoken?.ShakaiHokenDenshiShinsei.SetKaisha( condition.Kaisha );
                var koyoHoken = condition.KoyoHoken?.CloneBySerializer() as Pay.BusinessEntity.Master.BEKoyoHoken;
                koyoHoken?.KoyoHokenDenshiShinsei.SetKaisha( condition.Kaisha );

                // A Shaho70TotatsuTodoke condition gets one folder per Turn70ShainConditionList
                // entry, numbered from 1 (three entries give folders 1, 2 and 3); every other type
                // gets one folder numbered 1 and no turn-70 condition.
                if (condition.SendItemType == SendItemType.Shaho70TotatsuTodoke)
				{
					for ( int i = 0; i < condition.Turn70ShainConditionList.Count; i++ )
					{
						var fileList = CreateFileList( doc, condition, shakaiHoken, koyoHoken, condition.Turn70ShainConditionList[i], certList, DenshiShinseiSendType.EGov );
						tupleList.Add( Tuple.Create( doc.GetFolderName( condition.SendItemType, i + 1 ), fileList ) );
					}
				}
				else
				{
					var fileList = CreateFileList( doc, condition, shakaiHoken, koyoHoken, null, certList, DenshiShinseiSendType.EGov );
					tupleList.Add( Tuple.Create( doc.GetFolderName( condition.SendItemType, 1 ), fileList ) );
				}
			} );

			// The name is a 14-digit timestamp, year to second, followed by .zip.
			string zipName = DateTime.Now.ToSeirekiString( "yyyyMMddHHmmss" ) + ".zip";
			var zipData = CreateZipFile( tupleList );
			// Saving happens before the size check, so an oversized zip is still written locally.
			if ( m_EGovApiTool.Config.SaveZipLocal == EGovApiConfig.SaveZipLocalMode.Enabled )
			{
				// zipファイルを出力する
				await OutputFileAsync( zipName, zipData ).ConfigureAwait( false );
			}

			// 103809024 is 99 × 1024 × 1024 bytes, matching the 99 Mbyte limit in the message; the
			// test is strictly greater, so exactly 99 MiB is still sent.
			if ( zipData.Length > 103809024 )
			{
				result.SetErrorInfo( string.Empty, $"送信されたデータ容量が上限サイズを超えています。{Environment.NewLine}データファイルのサイズが上限（99Mbyte）を超えないよう、添付ファイルの解像度を下げる等の修正をしてください。" );
				return result;
			}

			doc.CreateHttpBody( zipName, Convert.ToBase64String( zipData ) );
			var executeResult = await ExecuteCoreAsync( m_EGovApiTool.BatchApplyAsync( new string( accessKey ), doc.OuterXml ), doc ).ConfigureAwait( false );

			if ( executeResult.Status == BusinessStatus.Error )
			{
				// A message built by the document for the sent item types is preferred; the API's
				// own message is used only when that one is empty.
				var errorMessage = doc.GetErrorMessage( conditionList.ConvertAll( condition => condition.SendItemType ) );
				if ( string.IsNullOrEmpty( errorMessage ) )
				{
					errorMessage = executeResult.ErrorMessage;
				}
				result.SetErrorInfo( executeResult.ErrorCode, errorMessage );
				return result;
			}

			result.Target = doc.GetEGovApply();
			return result;
		}

		/// <summary>
		/// Builds the same folder and file structure as BatchApplyAsync, but for the Myna send
		/// type. It runs synchronously and neither zips nor sends anything. Unlike the batch path,
		/// it also applies ConvertValueForMyna to both masters. certList is null when no
		/// certificate is given.
		/// </summary>
		public List<BEEGovApplyData> GetApplyDataList( BEDenshiShinseiApplyCondition condition, X509Certificate2 cert )
		{
			var resultList = new List<BEEGovApplyData>();

			var doc = new EGovApplyXmlDocument();
			var certList = ( cert == null ) ? null : new List<X509Certificate2>() { cert };
			var shakaiHoken = condition.ShakaiHoken?.CloneBySerializer() as Pay.BusinessEntity.Master.BEShakaiHoken;
			shakaiHoken?.ShakaiHokenDenshiShinsei.SetKaisha( condition.Kaisha );
			shakaiHoken?.ShakaiHokenDenshiShinsei.ConvertValueForMyna();
			var koyoHoken = condition.KoyoHoken?.CloneBySerializer() as Pay.BusinessEntity.Master.BEKoyoHoken;
			koyoHoken?.KoyoHokenDenshiShinsei.SetKaisha( condition.Kaisha );
			koyoHoken?.KoyoHokenDenshiShinsei.ConvertValueForMyna();
			if ( condition.SendItemType == SendItemType.Shaho70TotatsuTodoke )
			{
				for ( int i = 0; i < condition.Turn70ShainConditionList.Count; i++ )
				{
					var fileList = CreateFileList( doc, condition, shakaiHoken, koyoHoken, condition.Turn70ShainConditionList[i], certList, DenshiShinseiSendType.Myna );
					resultList.Add( new BEEGovApplyData( doc.GetFolderName( condition.SendItemType, i + 1 ), fileList ) );
				}
			}
			else
			{
				var fileList = CreateFileList( doc, condition, shakaiHoken, koyoHoken, null, certList, DenshiShinseiSendType.Myna );
				resultList.Add( new BEEGovApplyData( doc.GetFolderName( condition.SendItemType, 1 ), fileList ) );
			}

			return resultList;
		}

		/// <summary>
		/// Returns the files for one folder in a fixed order. The apply form and its config info
		/// come first. Each CSV or attachment follows, each directly after its own config info
		/// entry. kousei.xml comes last. The apply form's config info is built with true, and every
		/// other config info with false.
		/// </summary>
		private List<BEDenshiShinseiAttachDocument> CreateFileList( EGovApplyXmlDocument doc,
			BEDenshiShinseiApplyCondition condition,
			Pay.BusinessEntity.Master.BEShakaiHoken shakaiHoken,
			Pay.BusinessEntity.Master.BEKoyoHoken koyoHoken,
			BEDenshiShinseiApplyTurn70ShainCondition turn70shain,
			List<X509Certificate2> certList,
			DenshiShinseiSendType denshiShinseiSendType
			)
		{
			var fileList = new List<BEDenshiShinseiAttachDocument>();
			var applyForm = new BEDenshiShinseiAttachDocument()
			{
				FileName = doc.GetApplyFormFileName( condition.SendItemType ),
				DocumentName = EGovDocumentName.GetForApplyForm( condition.SendItemType ),
				Data = Encoding.UTF8.GetBytes( doc.GetApplyForm( condition, shakaiHoken, koyoHoken, turn70shain, denshiShinseiSendType ) )
			};

			fileList.Add( applyForm );
			fileList.Add( new BEDenshiShinseiAttachDocument()
			{
				FileName = doc.GetConfigInfoFileName(),
				DocumentName = EGovDocumentName.GetConfigInfo( applyForm.DocumentName ),
				Data = Encoding.UTF8.GetBytes( doc.GetConfigInfo( true, condition.SendItemType, applyForm, certList ) )
			} );

			var addList = new List<BEDenshiShinseiAttachDocument>();
			// A CSV file is added for every type except these three; it is encoded as Shift_JIS
			// while the XML files use UTF-8.
			if (condition.SendItemType != SendItemType.Shaho70TotatsuTodoke && condition.SendItemType != SendItemType.RodoGaisanKakutei && condition.SendItemType != SendItemType.RodoZokaGaisan)
			{
				// csv
				addList.Add( new BEDenshiShinseiAttachDocument()
				{
					FileName = doc.GetCsvFileName( condition.SendItemType ),
					DocumentName = EGovDocumentName.GetForCsv( condition.SendItemType ),
					Data = Encoding.GetEncoding( "Shift_JIS" ).GetBytes( condition.CsvData )
				} );
			}

			// 添付ファイル
			addList.AddRange(condition.AttachDocumentList);
			// Attachments are added as given, after the CSV when there is one; each is followed by
			// a config info entry generated for it.
			addList.ForEach( be =>
			{
				fileList.Add( be );
				fileList.Add( new BEDenshiShinseiAttachDocument()
				{
					FileName = doc.GetConfigInfoFileName(),
					DocumentName = EGovDocumentName.GetConfigInfo( be.DocumentName ),
					Data = Encoding.UTF8.GetBytes( doc.GetConfigInfo( false, condition.SendItemType, be, certList ) )
				} );
			} );

			// 電子申請事業者に関するファイル
			BEEGovDenshiShinsei eGovDenshiShinsei;
			// These four types take their applicant data from the KoyoHoken master, and all others
			// from ShakaiHoken, so the matching master must be set on the condition.
			if (condition.SendItemType == SendItemType.KoyoShutokuTodoke ||
				condition.SendItemType == SendItemType.KoyoSoushitsuTodoke ||
				condition.SendItemType == SendItemType.RodoGaisanKakutei ||
				condition.SendItemType == SendItemType.RodoZokaGaisan )
			{
				eGovDenshiShinsei = new BEEGovDenshiShinsei( koyoHoken.KoyoHokenDenshiShinsei , condition.SendItemType, condition.KisoChinginShinkokushoSetting?.TeishutsuSakiId );
			}
			else
			{
				eGovDenshiShinsei = new BEEGovDenshiShinsei( shakaiHoken.ShakaiHokenDenshiShinsei );
			}

			// kousei.xml is built last because GetConfigManagement receives every file already in
			// the list; it has no DocumentName.
			fileList.Add( new BEDenshiShinseiAttachDocument()
			{
				FileName = "kousei.xml",
				Data = Encoding.UTF8.GetBytes( doc.GetConfigManagement( condition.SendItemType, eGovDenshiShinsei, fileList, condition.RemitterNameKana ) )
			} );

			return fileList;
		}

		/// <summary>
		/// Returns the written file's full path, or an empty string when there is no data or all
		/// ten attempts fail.
		/// </summary>
		private async Task<string> OutputFileAsync( string fileName, byte[] fileData, string subDirectry = null )
		{
			if ( fileData == null || fileData.Length == 0 )
			{
				return string.Empty;
			}

			await Task.Delay( 1 ).ConfigureAwait( false );

			string appName = null;
			using ( var applicationConfigReader = ApplicationConfigReader.FromClient() )
			{
				appName = applicationConfigReader.AppId;
			}

			// Files go to the app's folder under CommonApplicationData, in an @@e-Gov subfolder,
			// plus the optional subfolder such as ErrorReports.
			var directory = Tool.GetUserAppDataPath( appName, Environment.SpecialFolder.CommonApplicationData );
			directory = Path.Combine( directory, "@@e-Gov" );

			if ( !string.IsNullOrEmpty( subDirectry ) )
			{
				directory = Path.Combine( directory, subDirectry );
			}

			if ( !Directory.Exists( directory ) )
			{
				Directory.CreateDirectory( directory );
			}

			int retryCount = 0;
			// FileMode.CreateNew throws IOException when the file already exists, so existing
			// files are never overwritten. The same path is retried up to ten times, one second
			// apart, for about ten seconds in total. It succeeds only if that file goes away or
			// the failure was transient.
			while ( retryCount < 10 )
			{
				string path = Path.Combine( directory, fileName );
				try
				{
					using ( var fs = new FileStream( path, FileMode.CreateNew ) )
					{
						await fs.WriteAsync( fileData, 0, fileData.Length ).ConfigureAwait( false );
						return path;
					}
				}
				catch ( IOException )
				{
					await Task.Delay( 1000 ).ConfigureAwait( false );
				}

				retryCount++;
			}

			return string.Empty;
		}

		/// <summary>
		/// When a SendItemType other than None is given, apply items of other types are removed,
		/// then send items left with no apply items are dropped.
		/// </summary>
		public virtual async Task<BusinessEntityResult<List<BEEGovSendItem>>> FindSendItemListAsync( char[] accessKey, BEEGovSendItemCondition condition )
		{
			var result = await FindCoreAsync<List<BEEGovSendItem>, EGovSendItemListXmlDocument>( m_EGovApiTool.FindSentListAsync( new string( accessKey ), (DateTime)condition.SendDateFrom, (DateTime)condition.SendDateTo ) ).ConfigureAwait( false );
			if ( result.Status == BusinessStatus.Success && condition.SendItemType != SendItemType.None )
			{
				result.Target.ForEach( be =>
				{
					be.ApplyItemList.RemoveAll( applyItem => EGovProcedureName.GetSendItemType( applyItem.ProcName ) != condition.SendItemType );
				} );
				result.Target.RemoveAll( be => be.ApplyItemList.Count == 0 );
			}

			// The ?. skips sorting when Target is null; ArriveID order uses string.Compare, which
			// is culture-sensitive.
			result.Target?.ForEach( be =>
			{
				be.ApplyItemList.Sort( ( x, y ) => string.Compare( x.ArriveID, y.ArriveID ) );
			} );

			return result;
		}

		/// <summary>
		/// Follows the same steps as FindCoreAsync, but also writes any error file from the
		/// response to the ErrorReports folder. On failure, that file's path is appended to the
		/// error message. On success, the path is given in a partial-failure Message.
		/// </summary>
		public virtual async Task<BusinessEntityWithMessageResult<List<BEEGovApplyItem>>> FindApplyItemListAsync( char[] accessKey, string sendNumber, SendItemType sendItemType )
		{
			var result = new BusinessEntityWithMessageResult<List<BEEGovApplyItem>>();

			EGovApiResult apiResult;
			try
			{
				apiResult = await m_EGovApiTool.FindAppliedListAsync( new string( accessKey ), sendNumber ).ConfigureAwait( false );
			}
			catch ( HttpRequestException ex )
			{
				SetExceptionErrorInfo( result, ex );
				return result;
			}

			var doc = new EGovApplyItemListXmlDocument();
			doc.InitializeDocument( apiResult.GetXmlDocument() );
			// OutputFileAsync returns an empty string when the response carries no error file, so
			// the path is non-empty only when a file was written.
			var errorFileFullPath = await OutputFileAsync( doc.ErrorFileName, doc.ErrorFile, "ErrorReports" ).ConfigureAwait( false );

			doc.RetrieveResult( result );
			if ( result.Status == BusinessStatus.Error || apiResult.StatusCode != doc.ResponseSuccessCode )
			{
				SetApiErrorInfo( result, apiResult.StatusCode );
				if ( !string.IsNullOrEmpty( errorFileFullPath ) )
				{
					result.ErrorMessage += Environment.NewLine + Environment.NewLine + errorFileFullPath;
				}
				return result;
			}

			// Target is created only after the success checks, so on failure it stays unset.
			doc.RetrieveApplData( result.Target = new List<BEEGovApplyItem>() );
			if ( sendItemType != SendItemType.None )
			{
				result.Target.RemoveAll( be => EGovProcedureName.GetSendItemType( be.ProcName ) != sendItemType );
			}
			result.Target.Sort( ( x, y ) => string.Compare( x.ArriveID, y.ArriveID ) );

			if ( !string.IsNullOrEmpty( errorFileFullPath ) )
			{
				result.Message = "一部の申請が失敗しています。詳細はエラーファイルをご参照ください。" + Environment.NewLine + Environment.NewLine + errorFileFullPath;
			}

			return result;
		}

		/// <summary>
		/// Official document headers and comment headers come from the same API call; only the XML
		/// document type that parses the response differs.
		/// </summary>
		public virtual async Task<BusinessEntityResult<List<BEEGovOfficialDocumentHeader>>> FindOfficialDocumentHeaderListAsync( char[] accessKey, string arriveId )
		{
			return await FindCoreAsync<List<BEEGovOfficialDocumentHeader>, EGovOfficialDocumentHeaderListXmlDocument>( m_EGovApiTool.FindOfficialDocumentsAndCommentsAsync( new string( accessKey ), arriveId ) ).ConfigureAwait( false );
		}

		public virtual async Task<BusinessEntityResult<BEEGovOfficialDocumentBody>> GetOfficialDocumentAsync( char[] accessKey, string arriveId, string noticeSubID )
		{
			return await FindCoreAsync<BEEGovOfficialDocumentBody, EGovOfficialDocumentXmlDocument>( m_EGovApiTool.GetOfficialDocumentAsync( new string( accessKey ), arriveId, noticeSubID ) ).ConfigureAwait( false );
		}

		/// <summary>
		/// On success, returns the download date read from the completion response.
		/// </summary>
		public virtual async Task<BusinessResult<DateTime>> CompleteOfficialDocumentAsync( char[] accessKey, string arriveId, string noticeSubID )
		{
			var result = new BusinessResult<DateTime>();

			var doc = new EGovCompleteOfficialDocumentXmlDocument();
			doc.CreateHttpBody( arriveId, noticeSubID );
			var executeResult = await ExecuteCoreAsync( m_EGovApiTool.CompleteOfficialDocumentAsync( new string( accessKey ), doc.OuterXml ), doc ).ConfigureAwait( false );
			if ( executeResult.Status == BusinessStatus.Error )
			{
				result.SetErrorInfo( executeResult.ErrorCode, executeResult.ErrorMessage );
				return result;
			}

			result.BusinessValue = doc.GetDownloadDate();

			return result;
		}

		public virtual async Task<BusinessEntityResult<List<BEEGovCommentHeader>>> FindCommentHeaderListAsync( char[] accessKey, string arriveId )
		{
			return await FindCoreAsync<List<BEEGovCommentHeader>, EGovCommentHeaderListXmlDocument>( m_EGovApiTool.FindOfficialDocumentsAndCommentsAsync( new string( accessKey ), arriveId ) ).ConfigureAwait( false );
		}

		public virtual async Task<BusinessEntityResult<BEEGovCommentBody>> GetCommentAsync( char[] accessKey, string arriveId, string noticeSubID )
		{
			return await FindCoreAsync<BEEGovCommentBody, EGovCommentXmlDocument>( m_EGovApiTool.GetCommentAsync( new string( accessKey ), arriveId, noticeSubID ) ).ConfigureAwait( false );
		}

		public virtual async Task<BusinessResult<DateTime>> CompleteCommentAsync( char[] accessKey, string arriveId, string noticeSubID )
		{
			var result = new BusinessResult<DateTime>();

			var doc = new EGovCompleteCommentXmlDocument();
			doc.CreateHttpBody( arriveId, noticeSubID );
			var executeResult = await ExecuteCoreAsync( m_EGovApiTool.CompleteCommentAsync( new string( accessKey ), doc.OuterXml ), doc ).ConfigureAwait( false );
			if ( executeResult.Status == BusinessStatus.Error )
			{
				result.SetErrorInfo( executeResult.ErrorCode, executeResult.ErrorMessage );
				return result;
			}

			result.BusinessValue = doc.GetDownloadDate();

			return result;
		}

		public virtual async Task<BusinessResult> AppendCertificateAsync( string userId, X509Certificate2 appendCert, X509Certificate2 validCert )
		{
			var doc = new EGovCertificateAppendXmlDocument();
			// The certificate documents return their request body from CreateHttpBody, and that
			// value is sent instead of OuterXml.
			var requestBody = doc.CreateHttpBody( userId, appendCert, validCert );
			return await ExecuteCoreAsync( m_EGovApiTool.AppendCertificateAsync( requestBody ), doc ).ConfigureAwait( false );
		}

		public virtual async Task<BusinessResult> UpdateCertificateAsync( string userId, X509Certificate2 oldCert, X509Certificate2 newCert )
		{
			var doc = new EGovCertificateUpdateXmlDocument();
			var requestBody = doc.CreateHttpBody( userId, oldCert, newCert );
			return await ExecuteCoreAsync( m_EGovApiTool.UpdateCertificateAsync( requestBody ), doc ).ConfigureAwait( false );
		}

		public virtual async Task<BusinessResult> DeleteCertificateAsync( string userId, X509Certificate2 deleteCert, X509Certificate2 validCert )
		{
			var doc = new EGovCertificateDeleteXmlDocument();
			var requestBody = doc.CreateHttpBody( userId, deleteCert, validCert );
			return await ExecuteCoreAsync( m_EGovApiTool.DeleteCertificateAsync( requestBody ), doc ).ConfigureAwait( false );
		}

		/// <summary>
		/// T is the data type to fill and U is the XML document type that parses the response. The
		/// call is already started by the caller and only awaited here. Only HttpRequestException
		/// is caught, so other exceptions propagate. A result counts as an error when
		/// RetrieveResult marks it so or the HTTP status differs from U's ResponseSuccessCode.
		/// </summary>
		async Task<BusinessEntityResult<T>> FindCoreAsync<T, U>( Task<EGovApiResult> task )
			where T : class, new()
			where U : EGovXmlDocument, new()
		{
			var result = new BusinessEntityResult<T>();

			EGovApiResult apiResult;
			try
			{
				apiResult = await task.ConfigureAwait( false );
			}
			catch ( HttpRequestException ex )
			{
				SetExceptionErrorInfo( result, ex );
				return result;
			}

			var doc = new U();
			doc.InitializeDocument( apiResult.GetXmlDocument() );
			doc.RetrieveResult( result );
			if ( result.Status == BusinessStatus.Error || apiResult.StatusCode != doc.ResponseSuccessCode )
			{
				SetApiErrorInfo( result, apiResult.StatusCode );
				return result;
			}
			
			doc.RetrieveApplData( result.Target = new T() );

			return result;
		}

		/// <summary>
		/// Runs the same checks as FindCoreAsync but extracts no data. The caller's document keeps
		/// the parsed response, so methods such as GetAccessKey or GetDownloadDate can be read
		/// afterwards.
		/// </summary>
		async Task<BusinessResult> ExecuteCoreAsync( Task<EGovApiResult> task, EGovXmlDocument doc )
		{
			var result = new BusinessResult();

			EGovApiResult apiResult;
			try
			{
				apiResult = await task.ConfigureAwait( false );
			}
			catch (HttpRequestException ex)
			{
				SetExceptionErrorInfo( result, ex );
				return result;
			}

			doc.InitializeDocument( apiResult.GetXmlDocument() );
			doc.RetrieveResult( result );
			if ( result.Status == BusinessStatus.Error || apiResult.StatusCode != doc.ResponseSuccessCode )
			{
				SetApiErrorInfo( result, apiResult.StatusCode );
				return result;
			}
			
			return result;
		}

		/// <summary>
		/// Produces a fixed connection-failure heading, a blank line, a details label, and then one
		/// line per exception message down the InnerException chain. An HttpRequestException with
		/// one inner exception gives two detail lines.
		/// </summary>
		static void SetExceptionErrorInfo( BusinessResult result, Exception ex )
		{
			var message = new StringBuilder();
			void setExceptionMessage( Exception exception )
			{
				// The chain stops at the first null exception or empty message, even if deeper
				// inner exceptions exist.
				if ( string.IsNullOrEmpty( exception?.Message ) )
				{
					return;
				}
				message.AppendLine( exception.Message );
				setExceptionMessage( exception.InnerException );
			}

			message.AppendLine( "e-Gov電子申請システムへ接続できません。" );
			message.AppendLine();
			message.AppendLine( "[エラーの詳細]" );
			setExceptionMessage( ex );

			result.SetErrorInfo( string.Empty, message.ToString() );
		}

		static void SetApiErrorInfo( BusinessResult result, HttpStatusCode httpStatusCode )
		{
			// The code is the numeric status, so NotFound becomes "404".
			result.ErrorCode = ((int)httpStatusCode).ToString();
			// A message already set by RetrieveResult is kept; the generic HTTP message is used
			// only when there is none.
			if ( string.IsNullOrEmpty( result.ErrorMessage ) )
			{
				result.ErrorMessage = Tool.GetHttpErrorMessage( httpStatusCode );
			}
		}

		/// <summary>
		/// Each folder's files become zip entries named folder/file, with entry names encoded as
		/// Shift_JIS.
		/// </summary>
		static byte[] CreateZipFile( List<Tuple<string, List<BEDenshiShinseiAttachDocument>>> tupleList )
		{
			using ( var ms = new MemoryStream() )
			{
				// leaveOpen is true so the MemoryStream is still usable after the archive is
				// disposed; disposal must come first so the archive is complete before ToArray
				// reads it.
				using ( var archive = new ZipArchive( ms, ZipArchiveMode.Create, true, Encoding.GetEncoding( "Shift_JIS" ) ) )
				{
					foreach ( var tuple in tupleList )
					{
						foreach ( var doc in tuple.Item2 )
						{
							// Path.Combine may join with a backslash, so separators are replaced
							// with '/' for the zip entry name.
							var entryName = Path.Combine( tuple.Item1, doc.FileName ).Replace( Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar );
							using ( BinaryWriter bw = new BinaryWriter( archive.CreateEntry( entryName ).Open() ) )
							{
								bw.Write( doc.Data );
							}
						}
					}
				}

				return ms.ToArray();
			}
		}
	}
}
