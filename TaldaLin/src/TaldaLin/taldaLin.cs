/*
 * Declares the COM-facing surface of an HTML host control. It holds an insert-position enum, two
 * IDispatch interfaces whose members scripting clients reach by DispId, and a non-COM controller
 * interface covering navigation, printing, script execution and messaging.
 */
using System;
using System.Security.Permissions;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using mshtml;

using LanraTo;

namespace TaldaLin
{
	/// <summary>
	/// The member names match the DOM insertAdjacentHTML positions, numbered 0 to 3 in declaration
	/// order.
	/// </summary>
	[ComVisible(true)]
	public enum HTMLInsertType { beforebegin, afterbegin, beforeend, afterend }


	/// <summary>
	/// Being IDispatch-only, AnswerChrome is reached by late binding through DispId 1, and the Guid
	/// fixes the interface's COM identity.
	/// </summary>
	[ComVisible(true),
		Guid("A67F1B32-E416-4185-8F7D-BE52992461FF"),
		InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IChromeEvents
	{
		[DispId(1)]
		string AnswerChrome(string s);
	}


	[ComVisible(true),
		Guid("E67F1B3B-E416-4185-8F7D-BE52992461FF"),
		InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface ITaldaLinEvents
	{
		/// <summary>
		/// DispIds 2 and 6 are skipped. Late-bound callers bind by these numbers, so renumbering
		/// breaks them.
		/// </summary>
		[DispId(1)]
		string HtmlMessages(string s);

		[DispId(3)]
		void DocumentCompleted(string url);

		[DispId(4)]
		void ProgressChanged(int progress, int total);

		[DispId(5)]
		bool Navigating(string url);

		[DispId(7)]
		string SendComunicaHtml(string serv, string functionName, string parameters);

		[DispId(8)]
		void HtmlMessages2(string s, object callback);

	}

	public interface dHtmlController
	{

		bool HandleError { get; set; }
		bool ScrollBars { get; set; }

		void MakeVisibleKeyboard();

		bool HasContextMenu { get; set; }

		void SetCtl(dHtml3Com x);
		void StopNavigation();

		void comunica2(string s, object o);
		string comunica(string s);

		Uri Url { get; set; }
		bool GoBack();
		bool GoForward();
		void GoPrint(bool directprint);
		void GoPrintPreview();
		object EseguiJs(string jsfunction, ref string ErrJs);

		void Navigate(string url);
		void Refresh();
		void Dispose();

	}
}
