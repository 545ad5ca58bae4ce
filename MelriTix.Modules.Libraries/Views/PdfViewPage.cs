/*
 * Shows a PDF on this page, given navigation parameters. An "id" parameter is looked up in the
 * cached "LibraryContents" list and fetched from the backend's StoredFile download endpoint.
 * Otherwise a path or URL parameter is used, an export button can be turned on, and a download
 * audit is posted once the file is shown. GetLocalFile downloads http links first, adding the
 * access token only for backend hosts. If either route fails, the page shows an alert and pops
 * itself. DocumentPath keeps the shown file, and Export shares that file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Akavache;
using Microsoft.AppCenter.Crashes;
using Prism.Commands;
using Prism.Navigation;
using MelriTix.Core.Controls;
using MelriTix.Core.Interfaces;
using MelriTix.Core.Repositories;
using MelriTix.Core.Services;
using MelriTix.Core.Settings;
using MelriTix.Modules.Libraries.Helpers;
using MelriTix.Modules.Libraries.Models;
using MelriTix.Modules.Libraries.Services;
using Unity;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelriTix.Modules.Libraries.Views
{
[XamlCompilation (XamlCompilationOptions.Compile)]
public partial class PdfViewPage : ContentPage, INavigatingAware {
	string documentPath;
	DelegateCommand contactMeCommand;
	IUnityContainer unityContainer;
	ILibraryService dataService;

	/// <summary>
	/// Change notification fires only when the new value differs by ordinal comparison, so setting
	/// the same path twice raises nothing.
	/// </summary>
	public string DocumentPath {
		get { return documentPath; }
		set {
			if (string.Equals (documentPath, value, StringComparison.Ordinal))
				return;
			documentPath = value;
			OnPropertyChanged (nameof (DocumentPath));
		}
	}

	public DelegateCommand ContactMeCommand {
		get { return contactMeCommand; }
		set {
			if (Equals (contactMeCommand, value))
				return;
			contactMeCommand = value;
			OnPropertyChanged (nameof (ContactMeCommand));
		}
	}

	IUnityContainer _unityContainer {
		get { return unityContainer; }
		set {
			if (Equals (unityContainer, value))
				return;
			unityContainer = value;
			OnPropertyChanged (nameof (_unityContainer));
		}
	}

	ILibraryService _dataService {
		get { return dataService; }
		set {
			if (Equals (dataService, value))
				return;
			dataService = value;
			OnPropertyChanged (nameof (_dataService));
		}
	}

	/// <summary>
	/// The indicator keeps spinning until ShowDocument hides it. ILibraryService must be registered
	/// in the container before this page is built, because it is resolved here.
	/// </summary>
	public PdfViewPage (IUnityContainer unityContainer)
	{
		InitializeComponent ();
		indicator.IsRunning = true;
		indicator.IsVisible = true;
		ContactMeCommand = new DelegateCommand (OnContactMeCommand);

		_unityContainer = unityContainer;
		_dataService = _unityContainer.Resolve<ILibraryService> ();
	}

	public async void OnContactMeCommand ()
	{
	}

	/// <summary>
	/// The "id" key picks the route; when it is present, path-style keys are ignored.
	/// </summary>
	public async void OnNavigatingTo (INavigationParameters parameters)
	{
		if (parameters.ContainsKey ("id")) {
			// The id parameter is cast to string and compared with each cached item's Id; the
			// first match wins.
			var item = (await BlobCacheProvider.LorverelBlobCache.GetObject<IEnumerable<LibraryContent>> ("LibraryContents")).FirstOrDefault (r => r.Id == (string)parameters ["id"]);
			if (item != null) {
				Title = item.Name ?? "";
				var downloadService = DependencyService.Get<MelriTix.Core.Services.IDownload> ();
				var path = $"{LorverelSettings.BackendUrl}/StoredFile/Download/{item.ContentId}";
				// The item's name is the local file name, and GetLocalFile then returns the
				// downloaded path unchanged unless it contains "http".
				var docpath = await downloadService.DownloadFileAsync (path, item.Name ?? "");
				var local_file = await GetLocalFile (docpath);
				if (!String.IsNullOrEmpty (local_file)) {
					DocumentPath = local_file;
					ShowDocument (local_file);
				} else {
					UserDialogs.Instance.Alert ("Failed to Open Pdf");
					await Navigation.PopAsync ();
				}
			} else {
				UserDialogs.Instance.Loading ().Dispose ();
				UserDialogs.Instance.Alert ("Failed to Open Pdf");
				await Navigation.PopAsync ();
			}
		} else {
			string local_file;
			if (parameters.ContainsKey ("filePath")) {
				local_file = (string)parameters ["filePath"];
			} else if (parameters.ContainsKey ("pathurl")) {
				local_file = (string)parameters ["pathurl"];
			} else {
				local_file = null;
			}
			if (string.IsNullOrEmpty (local_file)) {
				parameters.TryGetValue ("url", out local_file);
			}

			parameters.TryGetValue ("title", out string title);
			parameters.TryGetValue ("fileName", out string fileName);
			// Only exactly 1 wires the Export handler; a missing key leaves null, and the toolbar
			// item is left untouched.
			parameters.TryGetValue ("canExport", out int? canExport);

			if (canExport == 1) {
				exportToolBar.Text = "Export";
				exportToolBar.Clicked += Export;
			}

			Title = title ?? "";
			var dpath = await GetLocalFile (local_file);
			if (!String.IsNullOrEmpty (dpath)) {
				DocumentPath = dpath;
				ShowDocument (dpath);
				// The audit is built only after the document is shown, and LibraryItemName takes
				// the Title set from "title" above.
				LibraryDownloadAudit downloadAudit = new LibraryDownloadAudit () {
					DownloadDate = DateTime.Now,
					FileName = fileName ?? "",
					TargetFlags = LorverelSettings.IsExternalUser ? (long)TargetFlags.ExternalUser : (long)TargetFlags.Employee,
					LibraryItemName = this.Title
				};
				this._dataService.PostLibraryDownloadAudit (downloadAudit);
			} else {
				UserDialogs.Instance.Alert ("Failed to Open Pdf");
				await Navigation.PopAsync ();
			}
		}
	}

	/// <summary>
	/// Paths without "http" pass straight through. For a link, the downloaded path replaces it only
	/// if it ends in .pdf; otherwise the URL itself is returned. Any exception, including a null
	/// filePath on Contains, is tracked and returns null, which both callers treat as failure.
	/// </summary>
	async Task<string> GetLocalFile (string filePath)
	{
		try {
			if (filePath.Contains ("http")) {
				var fileService = DependencyService.Get<IFileManager> ();
				var localDownloadService = DependencyService.Get<IDownload> ();
				if (!filePath.Contains ("access_token") && IsBackendUrl (filePath)) {
					// The token is appended only for URLs whose scheme and host match the backend,
					// so it is never sent to another server; a URL that already has access_token
					// is left as is. A trailing '?' is trimmed first, and a link that has a query
					// already takes the token after '&'.
					filePath = filePath.TrimEnd (new char [] { '?' }).WithAccessToken ();
				}
				var path = await localDownloadService.DownloadFileAsync (filePath, "testFile3.pdf");

				if (Path.GetExtension (path).Equals (".pdf", StringComparison.CurrentCultureIgnoreCase)) {
					filePath = path;
				}
			}
			return filePath;
		} catch (Exception ex) {
			Crashes.TrackError (ex);
			return null;
		}
	}

	static bool IsBackendUrl (string url)
	{
		if (!Uri.TryCreate (url, UriKind.Absolute, out Uri target) ||
			!Uri.TryCreate ($"{LorverelSettings.BackendUrl}", UriKind.Absolute, out Uri backend))
			return false;
		return Uri.Compare (target, backend, UriComponents.SchemeAndServer, UriFormat.Unescaped, StringComparison.OrdinalIgnoreCase) == 0;
	}

	/// <summary>
	/// Each call appends a new PDFWebView to stackLayout without removing earlier ones.
	/// </summary>
	async void ShowDocument (string url)
	{
		indicator.IsVisible = false;
		PDFWebView view = new PDFWebView () {
			Uri = url,
			VerticalOptions = LayoutOptions.FillAndExpand
		};
		stackLayout.Children.Add (view);
	}

	/// <summary>
	/// Shares whatever DocumentPath holds at click time; this handler is attached only when
	/// canExport is 1.
	/// </summary>
	void Export (object sender, EventArgs e)
	{
		DependencyService.Get<IShare> ().Show ("Export", "", DocumentPath);
	}
}
}
