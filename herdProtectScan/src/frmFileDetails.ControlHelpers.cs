/*
 * Static wrappers that let the frmFileDetails form reach Windows Forms, WebBrowser, string,
 * thread, network endpoint, resource and process APIs through loosely typed parameters. Most
 * methods cast their object arguments to the one concrete type they need, do a single property
 * set, call or read, and hand any result back boxed as object, so a wrong argument type fails with
 * InvalidCastException at the cast, not later. The layout helpers come in pairs: each
 * SuspendLayout or BeginInit call must be matched by a ResumeLayout or EndInit on the same object
 * after its properties and children are set. The class keeps no fields, so the only state touched
 * is whatever instance the caller passes in.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Windows.Forms;
using calbeBex;
namespace herdProtectScan
{
	internal partial class frmFileDetails : frmBase
	{
		/// <summary>
		/// Returns the ObjectTypeNumber byte of a calbeBex handle record unchanged, so the result
		/// always lies in 0 to 255. Like every helper here, it carries NoInlining, which keeps the
		/// JIT from folding the body into its caller.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static byte GetObjectTypeNumber(calbeBex.Utilities.FileHandleUtils.HandleStruct handle) { return handle.ObjectTypeNumber; }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static Type GetTypeFromTypeHandle(RuntimeTypeHandle handle) { return Type.GetTypeFromHandle(handle); }
		/// <summary>
		/// The cast to Control comes before the call, so a non-control argument throws
		/// InvalidCastException. Each suspend must be matched later by ResumeControlLayout or
		/// ResumeChildLayout on the same control, or layout stays deferred.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void SuspendControlLayout(object control) { ((Control)control).SuspendLayout(); }
		/// <summary>
		/// Starts batch initialization on an ISupportInitialize component such as a PictureBox.
		/// EndComponentInit must follow once its properties are set.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void BeginComponentInit(object component) { ((System.ComponentModel.ISupportInitialize)component).BeginInit(); }
		/// <summary>
		/// Does the same as SuspendControlLayout, and the same rule of a matching later
		/// ResumeLayout call holds.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void SuspendChildLayout(object control) { ((Control)control).SuspendLayout(); }
		/// <summary>
		/// Anchor decides which edges keep a fixed distance when the parent resizes. For example,
		/// Top | Right keeps the control pinned to the upper right corner while the form widens.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void SetAnchor(object control, AnchorStyles anchor) { ((Control)control).Anchor = anchor; }
		/// <summary>
		/// Builds an opaque color with alpha 255. Each component must lie in 0 to 255, so
		/// ColorFromRgb(0, 120, 215) works while ColorFromRgb(256, 0, 0) throws ArgumentException.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static System.Drawing.Color ColorFromRgb(int red, int green, int blue) { return System.Drawing.Color.FromArgb(red, green, blue); }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void SetBackColor(object control, System.Drawing.Color color) { ((Control)control).BackColor = color; }
		/// <summary>
		/// Returns the live ControlCollection boxed as object, meant as the first argument of
		/// AddControl or SetChildIndex. It is the control's own collection, so changes made through
		/// it show at once.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object GetChildControls(object control) { return ((Control)control).Controls; }
		/// <summary>
		/// Expects a collection from GetChildControls or GetFormControls plus a Control. Adding
		/// makes the collection's owner the child's parent and appends the child at the end of the
		/// collection.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void AddControl(object controls, object control) { ((Control.ControlCollection)controls).Add((Control)control); }
		/// <summary>
		/// The point is measured from the parent's client area, not the screen.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void SetLocation(object control, System.Drawing.Point location) { ((Control)control).Location = location; }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void SetControlName(object control, object name) { ((Control)control).Name = (string)name; }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void SetPadding(object control, Padding padding) { ((Control)control).Padding = padding; }
		/// <summary>
		/// Size includes any border. SetClientSize sets only the inner area of a form.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void SetSize(object control, System.Drawing.Size size) { ((Control)control).Size = size; }
		/// <summary>
		/// TabIndex orders focus among siblings inside the same parent only.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void SetTabIndex(object control, int index) { ((Control)control).TabIndex = index; }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void SetVisible(object control, bool visible) { ((Control)control).Visible = visible; }
		/// <summary>
		/// A docked control is sized by its parent along the docked edge. Fill takes whatever space
		/// the other docked siblings leave.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void SetDock(object control, DockStyle dock) { ((Control)control).Dock = dock; }
		/// <summary>
		/// The cast to WebBrowser means any other control type throws here. The same holds for the
		/// other browser setters below.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void SetBrowserContextMenuEnabled(object browser, bool enabled) { ((WebBrowser)browser).IsWebBrowserContextMenuEnabled = enabled; }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void SetMinimumSize(object control, System.Drawing.Size size) { ((Control)control).MinimumSize = size; }
		/// <summary>
		/// When true, script errors in the loaded page raise no dialog boxes.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void SetScriptErrorsSuppressed(object browser, bool suppressed) { ((WebBrowser)browser).ScriptErrorsSuppressed = suppressed; }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void SetBrowserShortcutsEnabled(object browser, bool enabled) { ((WebBrowser)browser).WebBrowserShortcutsEnabled = enabled; }
		/// <summary>
		/// Looks up a named entry through System.Resources.ResourceManager.GetObject. A name with
		/// no entry yields null, which SetPictureImage then passes on as no image.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object GetResourceObject(object resources, object name) { return ((System.Resources.ResourceManager)resources).GetObject((string)name); }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void SetPictureImage(object picture, object image) { ((PictureBox)picture).Image = (System.Drawing.Image)image; }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void SetPictureTabIndex(object picture, int index) { ((PictureBox)picture).TabIndex = index; }
		/// <summary>
		/// False keeps the picture out of the Tab key cycle, whatever its TabIndex.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void SetPictureTabStop(object picture, bool tabStop) { ((PictureBox)picture).TabStop = tabStop; }
		/// <summary>
		/// When the label text does not fit, the visible part ends with an ellipsis instead of
		/// being cut off.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void SetAutoEllipsis(object label, bool autoEllipsis) { ((Label)label).AutoEllipsis = autoEllipsis; }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void SetFont(object control, object font) { ((Control)control).Font = (System.Drawing.Font)font; }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void SetForeColor(object control, System.Drawing.Color color) { ((Control)control).ForeColor = color; }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void SetText(object control, object text) { ((Control)control).Text = (string)text; }
		/// <summary>
		/// Places the text within the label's bounds. For example, MiddleLeft centers it vertically
		/// against the left edge.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void SetTextAlign(object label, System.Drawing.ContentAlignment alignment) { ((Label)label).TextAlign = alignment; }
		/// <summary>
		/// Takes a ContainerControl, so a Form works, but a plain Control throws
		/// InvalidCastException.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void SetAutoScaleMode(object container, AutoScaleMode mode) { ((ContainerControl)container).AutoScaleMode = mode; }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static System.Drawing.Color GetWhiteColor() { return System.Drawing.Color.White; }
		/// <summary>
		/// ClientSize excludes the title bar and borders. A 400 by 300 value therefore gives a
		/// window somewhat larger than 400 by 300 on screen.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void SetClientSize(object form, System.Drawing.Size size) { ((Form)form).ClientSize = size; }
		/// <summary>
		/// Does the same as GetChildControls; the result feeds AddControl and SetChildIndex alike.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object GetFormControls(object control) { return ((Control)control).Controls; }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void SetMaximizeBox(object form, bool value) { ((Form)form).MaximizeBox = value; }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void SetMinimizeBox(object form, bool value) { ((Form)form).MinimizeBox = value; }
		/// <summary>
		/// Does the same as SetControlName, casting only to Control.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void SetFormName(object control, object name) { ((Control)control).Name = (string)name; }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void SetShowIcon(object form, bool value) { ((Form)form).ShowIcon = value; }
		/// <summary>
		/// StartPosition is read when the form is first shown, so it has to be set before Show or
		/// ShowDialog.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void SetStartPosition(object form, FormStartPosition position) { ((Form)form).StartPosition = position; }
		/// <summary>
		/// Moves an existing child to a new z-order position, where index 0 is frontmost. Among
		/// docked siblings this order also decides which one claims edge space first.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void SetChildIndex(object controls, object control, int index) { ((Control.ControlCollection)controls).SetChildIndex((Control)control, index); }
		/// <summary>
		/// Ends one suspension begun by SuspendChildLayout. With performLayout true, any pending
		/// layout runs at once; with false, it waits for the next layout pass.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void ResumeChildLayout(object control, bool performLayout) { ((Control)control).ResumeLayout(performLayout); }
		/// <summary>
		/// Closes the batch begun by BeginComponentInit. The component applies its deferred
		/// settings here.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void EndComponentInit(object component) { ((System.ComponentModel.ISupportInitialize)component).EndInit(); }
		/// <summary>
		/// Same as ResumeChildLayout, pairing with SuspendControlLayout.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void ResumeControlLayout(object control, bool performLayout) { ((Control)control).ResumeLayout(performLayout); }
		/// <summary>
		/// Returns a constant; the NoInlining attribute keeps it as a real call.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static bool ReturnTrue() { return true; }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static bool ReturnFalse() { return false; }
		/// <summary>
		/// Calls qIeYIN0zK0I9G on eNTBWeICFVKVYfGbsc.e1ixUHfYEqqdo6H67a with no arguments and
		/// returns nothing.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void InitializeRuntime() { eNTBWeICFVKVYfGbsc.e1ixUHfYEqqdo6H67a.qIeYIN0zK0I9G(); }
		/// <summary>
		/// DoubleBuffered is protected on Control, so C# lets this class set it only through a
		/// frmFileDetails reference. Any other form passed in throws InvalidCastException.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void SetDoubleBuffered(object control, bool value) { ((frmFileDetails)control).DoubleBuffered = value; }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void SetShowInTaskbar(object form, bool value) { ((Form)form).ShowInTaskbar = value; }
		/// <summary>
		/// The handler must really be a WebBrowserDocumentCompletedEventHandler. Removing it later
		/// through RemoveDocumentCompleted needs an equal delegate, meaning the same target and
		/// method.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void AddDocumentCompleted(object browser, object handler) { ((WebBrowser)browser).DocumentCompleted += (WebBrowserDocumentCompletedEventHandler)handler; }
		/// <summary>
		/// Calls gFkk9v0H0w on the given ResourceManager and returns its result boxed, without
		/// casting it to string.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object GetFirstResourceText(object resources) { return ((ResourceManager)resources).gFkk9v0H0w(); }
		/// <summary>
		/// Calls qBHkx2RlEl on the given ResourceManager; same pattern as GetFirstResourceText.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object GetSecondResourceText(object resources) { return ((ResourceManager)resources).qBHkx2RlEl(); }
		/// <summary>
		/// String concatenation treats null as empty, so ConcatTwo("a", null) returns "a". A
		/// non-string argument throws at its cast.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object ConcatTwo(object first, object second) { return (string)first + (string)second; }
		/// <summary>
		/// Three-part form of ConcatTwo; for example "x", null, "z" gives "xz".
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object ConcatThree(object first, object second, object third) { return (string)first + (string)second + (string)third; }
		/// <summary>
		/// A thread's Name can be assigned only once, so a second call on the same thread throws
		/// InvalidOperationException.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void SetThreadName(object thread, object name) { ((System.Threading.Thread)thread).Name = (string)name; }
		/// <summary>
		/// Background threads do not keep the process alive. Setting this before StartThread lets
		/// the application exit while the thread still runs.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void SetThreadIsBackground(object thread, bool value) { ((System.Threading.Thread)thread).IsBackground = value; }
		/// <summary>
		/// A Thread can be started once; starting it again throws ThreadStateException.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void StartThread(object thread) { ((System.Threading.Thread)thread).Start(); }
		/// <summary>
		/// Casts all five values before forwarding them to Manager.logError. The exception argument
		/// may be null, but any non-Exception object throws.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void LogError(object location, object method, object message, object detail, object exception) { Manager.logError((string)location, (string)method, (string)message, (string)detail, (Exception)exception); }
		/// <summary>
		/// Assigning DocumentText loads the page asynchronously, and the browser raises
		/// DocumentCompleted when it is ready. Code that reads Document or Body should wait for
		/// that event.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void SetDocumentText(object browser, object text) { ((WebBrowser)browser).DocumentText = (string)text; }
		/// <summary>
		/// Reads the assembly name that an AssemblyResolve or similar handler was asked to find.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object GetResolveName(object args) { return ((ResolveEventArgs)args).Name; }
		/// <summary>
		/// Loads the named assembly into the reflection-only context, where its types can be
		/// inspected but its code cannot run.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object ReflectionOnlyLoad(object assemblyName) { return System.Reflection.Assembly.ReflectionOnlyLoad((string)assemblyName); }
		/// <summary>
		/// Works on any IDisposable; DisposeComponent below needs a Component instead.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void DisposeObject(object disposable) { ((IDisposable)disposable).Dispose(); }
		/// <summary>
		/// Both operands are cast to HtmlDocument, so the comparison binds to that type's !=
		/// operator rather than plain object reference inequality.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static bool DocumentsDiffer(object first, object second) { return (HtmlDocument)first != (HtmlDocument)second; }
		/// <summary>
		/// Body is read from an HtmlDocument. GetBrowserDocument supplies that document, which can
		/// be null before a page has loaded.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object GetDocumentBody(object document) { return ((HtmlDocument)document).Body; }
		/// <summary>
		/// The event name and handler must match those passed to AttachElementEvent for the detach
		/// to take effect.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void DetachElementEvent(object element, object eventName, object handler) { ((HtmlElement)element).DetachEventHandler((string)eventName, (EventHandler)handler); }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void RemoveDocumentCompleted(object browser, object handler) { ((WebBrowser)browser).DocumentCompleted -= (WebBrowserDocumentCompletedEventHandler)handler; }
		/// <summary>
		/// Component.Dispose also raises the component's Disposed event.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void DisposeComponent(object component) { ((System.ComponentModel.Component)component).Dispose(); }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object GetBrowserDocument(object browser) { return ((WebBrowser)browser).Document; }
		/// <summary>
		/// Attaches to a DOM event by its string name on the element; the handler is a plain
		/// EventHandler.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void AttachElementEvent(object element, object eventName, object handler) { ((HtmlElement)element).AttachEventHandler((string)eventName, (EventHandler)handler); }
		/// <summary>
		/// Append returns the same StringBuilder, so the result can be fed straight back in for
		/// chaining.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object AppendText(object builder, object text) { return ((StringBuilder)builder).Append((string)text); }
		/// <summary>
		/// Calls VMOkyxMGjt on the given ResourceManager; same pattern as the two resource helpers
		/// above.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object GetThirdResourceText(object resources) { return ((ResourceManager)resources).VMOkyxMGjt(); }
		/// <summary>
		/// For example, with StringComparison.OrdinalIgnoreCase, "TCP" and "tcp" compare equal. A
		/// null first argument throws NullReferenceException.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static bool EqualsWithComparison(object text, object other, StringComparison comparison) { return ((string)text).Equals((string)other, comparison); }
		/// <summary>
		/// Passes the value uncast to herdProtectScan.Utilities.Common.rDgkmprfyf and returns its
		/// result as is.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object CommonTransform(object value) { return herdProtectScan.Utilities.Common.rDgkmprfyf(value); }
		/// <summary>
		/// Length counts UTF-16 code units, so a character outside the Basic Multilingual Plane
		/// adds 2.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static int GetStringLength(object text) { return ((string)text).Length; }
		/// <summary>
		/// Reads FileSignerName from a FileObject and returns it boxed.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object GetFileSignerName(object file) { return ((FileObject)file).FileSignerName; }
		/// <summary>
		/// Four-part concatenation with the same null-as-empty rule as ConcatTwo.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object ConcatFour(object first, object second, object third, object fourth) { return (string)first + (string)second + (string)third + (string)fourth; }
		/// <summary>
		/// Requires an actual string[]; an object[] holding strings fails the cast. Null elements
		/// are treated as empty.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object ConcatStrings(object parts) { return string.Concat((string[])parts); }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object GetFileDisplayName(object file) { return ((FileObject)file).FileDisplayNameFriendly; }
		/// <summary>
		/// Ordinal, case-sensitive comparison through the instance method, so a null first argument
		/// throws while a null second one just returns false.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static bool StringEquals(object text, object other) { return ((string)text).Equals((string)other); }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object GetFileDescription(object file) { return ((FileObject)file).FileDescriptionFriendly; }
		/// <summary>
		/// ToLower uses the current culture's casing rules, so results can differ between machines
		/// with different culture settings.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object ToLowerText(object text) { return ((string)text).ToLower(); }
		/// <summary>
		/// Ordinal, case-sensitive search; combine with ToLowerText on both sides for a
		/// case-insensitive check.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static bool ContainsText(object text, object value) { return ((string)text).Contains((string)value); }
		/// <summary>
		/// Passes a string to the string overload of calbeBex FormatBytes. FormatByteCount below
		/// uses the long overload.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object FormatByteText(object bytes) { return calbeBex.Utilities.StringUtils.FormatBytes((string)bytes); }
		/// <summary>
		/// Needs a List&lt;int&gt; exactly; a List&lt;string&gt; goes to GetStringListCount.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static int GetIntListCount(object list) { return ((List<int>)list).Count; }
		/// <summary>
		/// Calls loadTcpConnections on the given calbeBex NetworkStackUtils instance; nothing is
		/// returned.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void LoadTcpConnections(object networkStack) { ((calbeBex.Utilities.NetworkStackUtils)networkStack).loadTcpConnections(); }
		/// <summary>
		/// Returns an IPAddress, not a string. GetHostName casts its argument to string, so the
		/// address has to be converted first.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object GetEndPointAddress(object endPoint) { return ((IPEndPoint)endPoint).Address; }
		/// <summary>
		/// Binds to string's value inequality: two separately built "abc" strings compare as not
		/// different.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static bool StringsDiffer(object first, object second) { return (string)first != (string)second; }
		/// <summary>
		/// StartsWith(string) compares using the current culture. Use EqualsWithComparison-style
		/// explicit options elsewhere when ordinal matching matters.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static bool StartsWithText(object text, object prefix) { return ((string)text).StartsWith((string)prefix); }
		/// <summary>
		/// Forwards the PID to calbeBex getProcessByPID and returns its result boxed.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object GetProcessByPid(int pid) { return calbeBex.Utilities.ProcessesUtils.getProcessByPID(pid); }
		/// <summary>
		/// MainWindowTitle is an empty string for a process with no main window.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object GetMainWindowTitle(object process) { return ((System.Diagnostics.Process)process).MainWindowTitle; }
		/// <summary>
		/// True for null or a zero-length string; a non-string object throws at the cast.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static bool IsNullOrEmptyText(object text) { return string.IsNullOrEmpty((string)text); }
		/// <summary>
		/// Every occurrence of oldValue is replaced, and a null newValue removes them.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object ReplaceText(object text, object oldValue, object newValue) { return ((string)text).Replace((string)oldValue, (string)newValue); }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object GetProcessOwner(object process) { return calbeBex.Utilities.ProcessesUtils.getProcessOwner((System.Diagnostics.Process)process); }
		/// <summary>
		/// Returns the local computer's NetBIOS name.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object GetMachineName() { return Environment.MachineName; }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object GetProcessCommandLine(int pid) { return calbeBex.Utilities.ProcessesUtils.getProcessCommandLineWMI(pid); }
		/// <summary>
		/// Local time; it matches the kind of Process.StartTime, so subtracting the two gives an
		/// elapsed TimeSpan for FormatTimeSpanMinutes.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static DateTime GetNow() { return DateTime.Now; }
		/// <summary>
		/// Reading StartTime fails for a process that has exited or cannot be opened.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static DateTime GetProcessStartTime(object process) { return ((System.Diagnostics.Process)process).StartTime; }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object FormatTimeSpanMinutes(TimeSpan span) { return calbeBex.Utilities.StringUtils.FormatTimeSpan_ToMins(span); }
		/// <summary>
		/// Unlike ConcatStrings, this takes an object[] and uses each element's ToString, so
		/// numbers can be mixed in; null elements add nothing.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object ConcatObjects(object parts) { return string.Concat((object[])parts); }
		/// <summary>
		/// Forwards the Process to calbeBex getProcessParentPID and returns the PID it reports.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static int GetParentPid(object process) { return calbeBex.Utilities.ProcessesUtils.getProcessParentPID((System.Diagnostics.Process)process); }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object GetFilePathFromPid(int pid) { return calbeBex.Utilities.ProcessesUtils.getFilePathFromPID(pid); }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static bool IsProcessRunning(int pid) { return calbeBex.Utilities.ProcessesUtils.isProcesRunning(pid); }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static bool IsSystem64Bit() { return calbeBex.Utilities.SystemUtils.is64Bit(); }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static bool IsWow64Process(int pid) { return calbeBex.Utilities.ProcessesUtils.IsWow64Process(pid); }
		/// <summary>
		/// Same value comparison as StringsDiffer with the result inverted.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static bool StringsEqual(object first, object second) { return (string)first == (string)second; }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static bool IsProcessService(int pid) { return calbeBex.Utilities.ProcessesUtils.isProcessService(pid); }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static int GetStringListCount(object list) { return ((List<string>)list).Count; }
		/// <summary>
		/// Port is an int in 0 to 65535.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static int GetEndPointPort(object endPoint) { return ((IPEndPoint)endPoint).Port; }
		/// <summary>
		/// Forwards a string address to calbeBex getHostName; pass the address as text, not the
		/// IPAddress from GetEndPointAddress.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object GetHostName(object address) { return calbeBex.Utilities.NetUtils.getHostName((string)address); }
		/// <summary>
		/// Private bytes as a 64-bit count, suited to FormatByteCount below.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static long GetPrivateMemorySize(object process) { return ((System.Diagnostics.Process)process).PrivateMemorySize64; }
		/// <summary>
		/// Formats a long byte count through the calbeBex FormatBytes overload.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object FormatByteCount(long bytes) { return calbeBex.Utilities.StringUtils.FormatBytes(bytes); }
		/// <summary>
		/// Working set in bytes as a 64-bit value, readable through FormatByteCount like the
		/// private size.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static long GetWorkingSet(object process) { return ((System.Diagnostics.Process)process).WorkingSet64; }
	}
}
