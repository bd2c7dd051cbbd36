using System.Runtime.InteropServices;

namespace TaldaLin
{
	public delegate string HtmlMessagesHandler(string s);
	public delegate void DocumentCompletedHandler(string url);
	public delegate void HtmlMessages2Handler(string s, object callback);

	/// <summary>
	/// The controller a host holds: the control reaches the host through it, as the events of
	/// ITaldaLinEvents.
	/// </summary>
	[ComVisible(true),
		Guid("5C0E8D1A-3B7F-4E52-9A61-2F4D8B9C7E13"),
		ClassInterface(ClassInterfaceType.AutoDual),
		ComSourceInterfaces(typeof(ITaldaLinEvents))]
	public class dHtml3Com
	{
		public event HtmlMessagesHandler HtmlMessages;
		public event DocumentCompletedHandler DocumentCompleted;
		public event HtmlMessages2Handler HtmlMessages2;

		/// <summary>
		/// The control that SetCtl linked to this controller.
		/// </summary>
		public dHtmlController Control { get; set; }

		public void SendDocumentCompleted(string url)
		{
			if (DocumentCompleted != null) DocumentCompleted(url);
		}

		/// <summary>
		/// The host's answer, "" when nobody answers.
		/// </summary>
		public string SendComunica(string s)
		{
			return (HtmlMessages != null ? HtmlMessages(s) : null) ?? "";
		}

		public void SendComunica2(string s, object o)
		{
			if (HtmlMessages2 != null) HtmlMessages2(s, o);
		}
	}
}
