using Jetty_Mobile.Helpers;
using Jetty_Mobile.Helpers.Utility;
using Jetty_Mobile.Resources.Localization;
using Jetty_Mobile.Services;
using Jetty_Mobile.ViewModels;
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Controls.Xaml;
using System.Diagnostics.CodeAnalysis;

namespace Jetty_Mobile.Resources.Controls;

/// <summary>
/// This is a generic method for defining a rich text editor control
/// This new control is based off the MAUI supplied HybridWebView control.
/// It uses the QuillJS bridge to call into the javascript functions located in:  wwwroot\index.html
/// All communication from Quill is processed by custom code in this control.
/// </summary>
public partial class JettyQuillEditor : ContentView
{
    // ****************************  -= PROPERTIES =- **************
    public static readonly BindableProperty HtmlProperty =
        BindableProperty.Create("Html", typeof(string), typeof(JettyQuillEditor), "", BindingMode.TwoWay);


    /// <summary>
    /// Two-way bound, but nothing in this class pushes a changed Html into the editor or copies
    /// edits back; only EDITOR_INITIALIZED reads it, and GetHtml is the way to fetch current
    /// content.
    /// </summary>
    public string Html
    {
        get { return (string)GetValue(HtmlProperty); }
        set { SetValue(HtmlProperty, value); }
    }

    // ****************************  -= EVENTS =- ******************
    public event EventHandler? OnEditorReady;
    public event EventHandler? OnContentChanged;
    public event EventHandler<JettyQuillSelectionChangeArgs>? OnSelectionChanged;
    public event EventHandler? OnInjectTemplate;
    public event EventHandler? OnInjectTalkingPoint;


    // ************************  -= MEMBERS =- *******************
    public bool IsInitialized { get; set; } = false;
    /// <summary>
    /// These hold the last position Quill reported through CURSOR_AT or SELECTED messages; they are
    /// not a live query of the editor and start at zero.
    /// </summary>
    public int SelectionIndex { get; set; } = 0;
    public int SelectionLength { get; set; } = 0;

    // *********************  -= CONSTRUCTOR(s) =- ***************
    public JettyQuillEditor()
    {
    	// Required for initializing the control made by the XAML designer
        InitializeComponent();


        // The hybrid control needs to be updated to accept messages within this control
        // rather than the main model itself.
        if(QuillEditor != null) 
        {
        	// By default the hybrid control will attempt to return all messages 
        	// to the top model that contains the control.
        	// To redirect that, controls must call the following method to 
        	// redirect those calls to itself
        	QuillEditor.SetInvokeJavaScriptTarget(this);
        }
    }
    // ********************  -= PUBLIC METHODS(s) =- *************

    /// <summary>
    /// Gets the contents of the editor in well formed HTML format.
    /// </summary>
    public async Task<string> GetHtml()
    {
        string html = string.Empty;

        // Any failure shows an alert and yields an empty string; nothing is thrown to the caller,
        // so an empty result may also mean a failed read.
        try
        {
            // Every script call is marshalled to the main thread because the web view, like other
            // MAUI views, may only be used from the UI thread; the other methods follow the same
            // pattern.
            html = await MainThread
                .InvokeOnMainThreadAsync(async () =>
                {
                    try
                    {
                        // Decoding comes before RestoreHTML, the reverse of SetHtml, which runs
                        // PrepairHTML and then encodes.
                        html = await QuillEditor.EvaluateJavaScriptAsync("quill.root.innerHTML");
                        html = HtmlUtil.JavascriptStringDecode(html);
                        html = HtmlUtil.RestoreHTML(html);

                        return html;
                    }
                    catch (Exception ex)
                    {
                        // The inner catch handles script failures and the outer one failures in
                        // dispatching to the main thread; both alert and return an empty string.
                        await App.DisplayAlert("GetHtml Error", ex.Message, "OK");
                        return "";
                    }
                })
                ;
        }
        catch (Exception ex)
        {
            await App.DisplayAlert("GetHtml Error", ex.Message, "OK");
            return "";
        }

        return html;
    }

    /// <summary>
    /// Replaces the existing content Html in the Quill editor control
    /// </summary>
    /// <param name="htmlContent"></param>
    /// <returns></returns>
    public async Task SetHtml(string htmlContent)
    {
        string content = htmlContent;
        try
        {
            // Null or empty input becomes an empty paragraph, so the editor is cleared rather than
            // left alone, unlike AppendHtml and InjectHtml which return early.
            if (string.IsNullOrEmpty(content))
                content = "<p></p>";

            // Encoding has to be the last step because the result is placed between backticks
            // inside the script; changing the HTML after encoding would put unencoded text there.
            content = HtmlUtil.PrepairHTML(content, "600");
            content = HtmlUtil.JavascriptStringEncode(content);

            await MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    try
                    {
                        // This static call will completely replace the contents of the editor..
                        await QuillEditor.EvaluateJavaScriptAsync("quill.root.innerHTML = `" + content + "`");
                    }
                    catch (Exception ex)
                    {
                        await App.DisplayAlert("SetHTML Error", ex.Message, "OK");
                    }
                })
                ;
        }
        catch (Exception ex)
        {
            await App.DisplayAlert("SetHTML Error", ex.Message, "OK");
        }
    }

    /// <summary>
    /// Appends the existing content with new html supplied in the editor control
    /// </summary>
    /// <param name="htmlContent"></param>
    /// <returns></returns>
    public async Task AppendHtml(string htmlContent)
    {
        // Null or empty input returns before any script runs.
        if (string.IsNullOrEmpty(htmlContent))
            return;

        try
        {
            // Get the current HTML content
            string content = await GetHtml();
            // The whole body is rewritten, so existing content goes through PrepairHTML again. A
            // single space joins old and new, e.g. "<p>a</p>" plus "b" gives "<p>a</p> b". If
            // GetHtml fails it yields an empty string, and the editor then holds only the new
            // HTML.
            content = content + " " + htmlContent;

            content = HtmlUtil.PrepairHTML(content, "600");
            content = HtmlUtil.JavascriptStringEncode(content);

            await MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    try
                    {
                        // This static call will completely replace the contents of the editor..
                        await QuillEditor.EvaluateJavaScriptAsync("quill.root.innerHTML = `" + content + "`");
                    }
                    catch (Exception ex)
                    {
                        await App.DisplayAlert("SetHTML Error", ex.Message, "OK");
                    }
                })
                ;
        }
        catch (Exception ex)
        {
            await App.DisplayAlert("SetHTML Error", ex.Message, "OK");
        }
    }

    /// <summary>
    /// Injects the passed in HTMl into the editors current content where the index and length is
    /// positioned.
    /// </summary>
    /// <param name="htmlContent"></param>
    /// <param name="index"></param>
    /// <param name="length"></param>
    /// <returns></returns>
    public async Task InjectHtml(string htmlContent, int index, int length)
    {
        // Null or empty input returns before the selection is deleted, so nothing is replaced.
        if (string.IsNullOrEmpty(htmlContent))
            return;

        try
        {
            // The index and length are Quill text positions (not offsets into the HTML markup)
            string content = htmlContent;

            content = HtmlUtil.PrepairHTML(content, "600");
            content = HtmlUtil.JavascriptStringEncode(content);

            await MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    try
                    {
                        // Replace the selected text with the HTML at the text position
                        await QuillEditor.EvaluateJavaScriptAsync($"quill.deleteText({index}, {length}, 'api')");
                        // Deletion runs first and the paste goes to the same index, so the HTML
                        // takes the place of the removed range; with length 0 nothing is deleted
                        // and the HTML is simply inserted at index.
                        await QuillEditor.EvaluateJavaScriptAsync($"quill.clipboard.dangerouslyPasteHTML({index}, `{content}`, 'api')");
                    }
                    catch (Exception ex)
                    {
                        await App.DisplayAlert("SetHTML Error", ex.Message, "OK");
                    }
                })
                ;
        }
        catch (Exception ex)
        {
            await App.DisplayAlert("SetHTML Error", ex.Message, "OK");
        }
    }

    /// <summary>
    /// This function removes a portion of text from the editor
    /// </summary>
    /// <param name="index"></param>
    /// <param name="length"></param>
    /// <param name="source"></param>
    public async Task DeleteText(int index, int length, string source = "api")
    {
        try
        {
            // source is placed inside single quotes unchanged; Quill accepts 'api', 'user' or
            // 'silent'.
            await MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    try
                    {
                        // These API calls work with an internal DELTAS open-document format object
                        await QuillEditor.EvaluateJavaScriptAsync($"quill.deleteText({index}, {length}, '{source}')");
                    }
                    catch (Exception ex)
                    {
                        await App.DisplayAlert("DeleteText Error", ex.Message, "OK");
                    }
                })
                ;
        }
        catch (Exception ex)
        {
            await App.DisplayAlert("DeleteText Error", ex.Message, "OK");
        }
    }

    /// <summary>
    /// This function will input an embedded object.
    /// This is primarily reserved for inserting images.
    /// </summary>
    /// <param name="index"></param>
    /// <param name="type"></param>
    /// <param name="value"></param>
    /// <param name="source"></param>
    public async Task InsertEmbedded(int index, string type, string value, string source = "api")
    {
        string content = value;
        try
        {
            // The embed value goes through the same prepare-then-encode steps as HTML because it
            // also ends up inside backticks in the script.
            content = HtmlUtil.PrepairHTML(content, "600");
            content = HtmlUtil.JavascriptStringEncode(content);

            await MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    try
                    {
                        // These API calls work with an internal DELTAS open-document format object
                        await QuillEditor.EvaluateJavaScriptAsync(
                            $"quill.insertEmbed({index}, '{type}', `{content}`, '{source}')");
                    }
                    catch (Exception ex)
                    {
                        await App.DisplayAlert("InsertEmbedded Error", ex.Message, "OK");
                    }
                })
                ;
        }
        catch (Exception ex)
        {
            await App.DisplayAlert("InsertEmbedded Error", ex.Message, "OK");
        }
    }

    /// <summary>
    /// This function will input the passed in text to the rich-text editor at the specified index.
    /// While the rich-text editor will try to preserve line breaks when added to the end of text,
    /// at any other location it will add a new line.
    /// </summary>
    /// <param name="index"></param>
    /// <param name="text"></param>
    /// <param name="format"></param>
    /// <param name="source"></param>
    public async Task InsertText(int index, string text, string format = "", string source = "api")
    {
        string content = text;
        try
        {
            // Plain text is run through PrepairHTML as well before it is encoded for the script.
            content = HtmlUtil.PrepairHTML(content, "600");
            content = HtmlUtil.JavascriptStringEncode(content);

            await MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    try
                    {
                        // These API calls work with an internal DELTAS open-document format object
                        if (format == "")
                        {
                            // An empty format uses the three-argument insertText; otherwise format
                            // is passed as a single format name ahead of the source.
                            await QuillEditor.EvaluateJavaScriptAsync(
                                $"quill.insertText({index}, `{content}`, '{source}')");
                        }
                        else
                        {
                            await QuillEditor.EvaluateJavaScriptAsync(
                                $"quill.insertText({index}, `{content}`, '{format}', '{source}')");
                        }
                    }
                    catch (Exception ex)
                    {
                        await App.DisplayAlert("InsertText Error", ex.Message, "OK");
                    }
                })
                ;
        }
        catch (Exception ex)
        {
            await App.DisplayAlert("InsertText Error", ex.Message, "OK");
        }
    }

    /// <summary>
    /// This method applies the passed in format to the currently selected content
    /// </summary>
    /// <param name="name"></param>
    /// <param name="format"></param>
    /// <param name="source"></param>
    /// <returns></returns>
    public async Task FormatSelectedText(string name, string format, string source = "api")
    {
        try
        {
            await MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    try
                    {
                        // quill.format acts on Quill's own current selection, not on the
                        // SelectionIndex and SelectionLength stored here.
                        await QuillEditor.EvaluateJavaScriptAsync($"quill.format('{name}', '{format}', '{source}')");
                    }
                    catch (Exception ex)
                    {
                        await App.DisplayAlert("FormatSelectedText Error", ex.Message, "OK");
                    }
                })
                ;
        }
        catch (Exception ex)
        {
            await App.DisplayAlert("FormatSelectedText Error", ex.Message, "OK");
        }
    }

    /// <summary>
    /// This command applies a passed in command to the lines identified by an index and length value
    /// </summary>
    /// <param name="index"></param>
    /// <param name="length"></param>
    /// <param name="name"></param>
    /// <param name="format"></param>
    /// <param name="source"></param>
    public async Task FormatLine(int index, int length, string name, string format, string source = "api")
    {
        try
        {
            await MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    try
                    {
                        // formatLine applies to every whole line the range touches, while
                        // FormatText below changes only the characters in the range.
                        await QuillEditor.EvaluateJavaScriptAsync(
                            $"quill.formatLine({index}, {length}, '{name}', '{format}', '{source}')");
                    }
                    catch (Exception ex)
                    {
                        await App.DisplayAlert("FormatLine Error", ex.Message, "OK");
                    }
                })
                ;
        }
        catch (Exception ex)
        {
            await App.DisplayAlert("FormatLine Error", ex.Message, "OK");
        }
    }

    /// <summary>
    /// This command applies a passed in command and value to the text identified by an index and length value
    /// </summary>
    /// <param name="index"></param>
    /// <param name="length"></param>
    /// <param name="name"></param>
    /// <param name="format"></param>
    /// <param name="source"></param>
    public async Task FormatText(int index, int length, string name, string format, string source = "api")
    {
        try
        {
            await MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    try
                    {
                        await QuillEditor.EvaluateJavaScriptAsync(
                            $"quill.formatText({index}, {length}, '{name}', '{format}', '{source}')");
                    }
                    catch (Exception ex)
                    {
                        await App.DisplayAlert("FormatText Error", ex.Message, "OK");
                    }
                })
                ;
        }
        catch (Exception ex)
        {
            await App.DisplayAlert("FormatText Error", ex.Message, "OK");
        }
    }

    /// <summary>
    /// This command removes formatting from the text identified by an index and length value
    /// </summary>
    /// <param name="index"></param>
    /// <param name="length"></param>
    /// <param name="source"></param>
    public async Task RemoveFormat(int index, int length, string source = "api")
    {
        try
        {
            await MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    try
                    {
                        await QuillEditor.EvaluateJavaScriptAsync(
                            $"quill.removeFormat({index}, {length}, '{source}')");
                    }
                    catch (Exception ex)
                    {
                        await App.DisplayAlert("RemoveFormat Error", ex.Message, "OK");
                    }
                })
                ;
        }
        catch (Exception ex)
        {
            await App.DisplayAlert("RemoveFormat Error", ex.Message, "OK");
        }
    }

    /// <summary>
    /// This command sets the focus position within the editor.
    /// </summary>
    /// <param name="index"></param>
    /// <param name="length"></param>
    /// <param name="source"></param>
    public async Task SetSelectionRange(int index, int length, string source = "api")
    {
        try
        {
            await MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    try
                    {
                        await QuillEditor.EvaluateJavaScriptAsync($"quill.setSelection({index}, {length}, '{source}')");
                    }
                    catch (Exception ex)
                    {
                        await App.DisplayAlert("SetSelectionRange Error", ex.Message, "OK");
                    }
                })
                ;
        }
        catch (Exception ex)
        {
            await App.DisplayAlert("SetSelectionRange Error", ex.Message, "OK");
        }
    }

    /// <summary>
    /// Hides or displays a toolbar button specified by name.
    /// </summary>
    /// <param name="name"></param>
    /// <param name="isVisible"></param>
    public async Task ShowToolbarButton(string name, bool isVisible)
    {
        try
        {
            await MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    try
                    {
                        // The visibility flag reaches showToolbarButton as the quoted string
                        // 'true' or 'false', not as a JavaScript boolean.
                        string state = "true";
                        if (isVisible == false)
                            state = "false";

                        await QuillEditor.EvaluateJavaScriptAsync($"showToolbarButton('{name}', '{state}')");
                    }
                    catch (Exception ex)
                    {
                        await App.DisplayAlert("ShowToolbarButton Error", ex.Message, "OK");
                    }
                })
                ;
        }
        catch (Exception ex)
        {
            await App.DisplayAlert("ShowToolbarButton Error", ex.Message, "OK");
        }
    }

    public async Task SetEditorHeight(string height)
    {
        try
        {
            await MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    try
                    {
                        // height is passed unchanged inside single quotes; no units are added
                        // here.
                        await QuillEditor.EvaluateJavaScriptAsync($"setEditorHeight('{height}')");
                    }
                    catch (Exception ex)
                    {
                        await App.DisplayAlert("SetEditorHeight Error", ex.Message, "OK");
                    }
                })
                ;
        }
        catch (Exception ex)
        {
            await App.DisplayAlert("SetEditorHeight Error", ex.Message, "OK");
        }
    }

    public async Task ScrollSelectionIntoView()
    {
        try
        {
            await MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    try
                    {
                        await QuillEditor.EvaluateJavaScriptAsync($"quill.scrollSelectionIntoView()");
                    }
                    catch (Exception ex)
                    {
                        await App.DisplayAlert("ScrollSelectionIntoView Error", ex.Message, "OK");
                    }
                })
                ;
        }
        catch (Exception ex)
        {
            await App.DisplayAlert("ScrollSelectionIntoView Error", ex.Message, "OK");
        }
    }

    /// <summary>
    /// This method removes focus from the editor.  This aids in the virtual keyboard not remaining open on
    /// pages where the editor is removed.
    /// </summary>
    public async Task DropFocus()
    {
        try
        {
            await MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    try
                    {
                        await QuillEditor.EvaluateJavaScriptAsync("quill.blur()");
                    }
                    catch (Exception ex)
                    {
                        await App.DisplayAlert("DropFocus Error", ex.Message, "OK");
                    }
                })
                ;
        }
        catch (Exception ex)
        {
            await App.DisplayAlert("DropFocus Error", ex.Message, "OK");
        }
    }

    /// <summary>
    /// toggle the visibility of the editor.
    /// This is to help to eliminate the virtual keyboard from being open
    /// when the editor is removed from the front page.
    /// </summary>
    /// <param name="enabled">when true the editor is displayed, when false it efectively removes it from view</param>
    /// <returns></returns>
    public async Task EnableEditor(bool enabled)
    {
        try
        {
            await MainThread.InvokeOnMainThreadAsync(async () =>
            {
                try
                {
                    // bool.ToString gives "True" or "False"; lowercasing turns them into the
                    // JavaScript literals true and false.
                    await QuillEditor.EvaluateJavaScriptAsync($"quill.enable({enabled.ToString().ToLower()})");
                }
                catch (Exception ex)
                {
                    await App.DisplayAlert("EnableEditor Error", ex.Message, "OK");
                }
            })
            ;
        }
        catch (Exception ex)
        {
            await App.DisplayAlert("EnableEditor Error", ex.Message, "OK");
        }
    }

    /// <summary>
    ///  This is used internally to fully show the editing component after a page first displays.
    /// </summary>
    /// <returns></returns>
    public async Task SetFocus()
    {
        try
        {
            await MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    try
                    {
                        await QuillEditor.EvaluateJavaScriptAsync("quill.focus()");
                    }
                    catch (Exception ex)
                    {
                        await App.DisplayAlert("SetFocus Error", ex.Message, "OK");
                    }
                })
                ;
        }
        catch (Exception ex)
        {
            await App.DisplayAlert("SetFocus Error", ex.Message, "OK");
        }
    }

    /// <summary>
    /// Determines if the editor currently has focus (virtual keyboard is probably open/displayed)
    /// </summary>
    /// <returns></returns>
    public async Task<bool> HasFocus()
    {
        try
        {
            return await MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    try
                    {
                        string value = await QuillEditor.EvaluateJavaScriptAsync("quill.hasFocus()");
                        // bool.Parse accepts only true or false text, case ignored; any other
                        // result, including null, throws and is reported as false.
                        return bool.Parse(value);
                    }
                    catch (Exception ex)
                    {
                        await App.DisplayAlert("HasFocus Error", ex.Message, "OK");
                        return false;
                    }
                })
                ;
        }
        catch (Exception ex)
        {
            await App.DisplayAlert("HasFocus Error", ex.Message, "OK");
            return false;
        }
    }

    /// <summary>
    /// Returns the length of the editor body
    /// </summary>
    /// <returns></returns>
    public async Task<int> GetLength()
    {
        try
        {
            return await MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    try
                    {
                        string value = await QuillEditor.EvaluateJavaScriptAsync("quill.getLength()");
                        // int.Parse throws on a non-integer result, which is reported as 0. Quill
                        // counts its trailing newline, so an empty editor reports 1, not 0.
                        return int.Parse(value);
                    }
                    catch (Exception ex)
                    {
                        await App.DisplayAlert("GetLength Error", ex.Message, "OK");
                        return 0;
                    }
                })
                ;
        }
        catch (Exception ex)
        {
            await App.DisplayAlert("GetLength Error", ex.Message, "OK");
            return 0;
        }
    }

    /// <summary>
    /// Returns a portion of the content as text from the editor.  
    /// </summary>
    /// <param name="index"></param>
    /// <param name="length"></param>
    /// <returns></returns>
    public async Task<string> GetText(int index, int length)
    {
        try
        {
            return await MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    try
                    {
                        // The result is returned as the script gives it, without the
                        // JavascriptStringDecode step GetHtml applies; GetSemanticHTML below does
                        // the same.
                        return await QuillEditor.EvaluateJavaScriptAsync($"quill.getText({index}, {length})");
                    }
                    catch (Exception ex)
                    {
                        await App.DisplayAlert("GetText Error", ex.Message, "OK");
                        return "";
                    }
                })
                ;
        }
        catch (Exception ex)
        {
            await App.DisplayAlert("GetText Error", ex.Message, "OK");
            return "";
        }
    }

    /// <summary>
    /// Attempts to return a subportion of the editor content as semantic html
    /// </summary>
    /// <param name="index"></param>
    /// <param name="length"></param>
    /// <returns></returns>
    public async Task<string> GetSemanticHTML(int index, int length)
    {
        try
        {
            return await MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    try
                    {
                        return await QuillEditor.EvaluateJavaScriptAsync($"quill.getSemanticHTML({index}, {length})");
                    }
                    catch (Exception ex)
                    {
                        await App.DisplayAlert("GetSemanticHTML Error", ex.Message, "OK");
                        return "";
                    }
                })
                ;
        }
        catch (Exception ex)
        {
            await App.DisplayAlert("GetSemanticHTML Error", ex.Message, "OK");
            return "";
        }
    }

    // *******************  -= PRIVATE METHODS(s) =- *************
    private void RaiseOnEditorReady()
    {
        OnEditorReady?.Invoke(this, EventArgs.Empty);
    }

    private void RaiseOnContentChanged()
    {
        OnContentChanged?.Invoke(this, EventArgs.Empty);
    }

    private void RaiseOnSelectionChanged(int index, int length = 0, string text = "")
    {
        // The stored position is updated before handlers run, so a handler reading SelectionIndex
        // or SelectionLength already sees the new values.
        SelectionIndex = index;
        SelectionLength = length;

        JettyQuillSelectionChangeArgs args = new JettyQuillSelectionChangeArgs(index, length, text);
        OnSelectionChanged?.Invoke(this, args);
    }

    private void RaiseOnInjectTalkingPoint()
    {
        OnInjectTalkingPoint?.Invoke(this, EventArgs.Empty);
    }

    private void RaiseOnInjectTemplate()
    {
        OnInjectTemplate?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// An async void handler cannot be awaited, so every exception is caught here and shown as an
    /// alert instead of escaping.
    /// </summary>
    private async void OnRawMessageReceived(object? sender, HybridWebViewRawMessageReceivedEventArgs e)
    {
        int index = 0;
        int length = 0;
        string text = "";

        try
        {
            // The raw message contains anything and everything that has been sent in one of
            // several events fired by the Javascript functions provided by the RichEditor Bridge
            var message = e.Message;

            switch (message)
            {
                case "EDITOR_INITIALIZED":
                    {
                        // Html set before the editor was ready is applied first, then
                        // OnEditorReady is raised, so listeners see the bound content already
                        // loaded. An empty Html leaves the editor as it is.
                        if (!string.IsNullOrEmpty(Html))
                            await SetHtml(Html);

                        RaiseOnEditorReady();
                    }
                    break;

                case "INJECT_TALKINGPOINT":
                    {
                        RaiseOnInjectTalkingPoint();
                    }
                    break;
                case "INJECT_TEMPLATE":
                    {
                        RaiseOnInjectTemplate();
                    }
                    break;
                case "PASTE_SPECIAL":
                    {
                        // Clipboard text is appended to the end of the document through
                        // AppendHtml, not inserted at the cursor; with no clipboard text nothing
                        // happens.
                        if (Clipboard.Default.HasText)
                        {
                            var rawContent = await Clipboard.Default.GetTextAsync();
                            await AppendHtml(rawContent);
                        }
                    }
                    break;

                case "TEXT_CHANGED":
                    {
                        // The first TEXT_CHANGED only sets IsInitialized and raises nothing; each
                        // later one raises OnContentChanged. Setting IsInitialized back to false
                        // makes the next change silent again.
                        if (IsInitialized == false)
                        {
                            IsInitialized = true;
                        }
                        else
                        {
                            RaiseOnContentChanged();
                        }
                    }
                    break;

                default:
                    {
                        if (message.Contains("~"))
                        {
                            // At most four parts, so the selected text in parts[3] may itself
                            // contain '~'; e.g. "SELECTED~3~5~a~b" gives index 3, length 5, text
                            // "a~b".
                            string[] parts = message.Split('~', 4);

                            // Messages without '~' or with an unknown prefix are ignored. A
                            // missing part or non-numeric position throws and is reported by the
                            // alert below.
                            switch (parts[0])
                            {
                                case "CURSOR_AT":
                                    {
                                        index = int.Parse(parts[1]);
                                        // CURSOR_AT carries only an index, so length is reported
                                        // as 0 and text as empty.
                                        RaiseOnSelectionChanged(index);
                                    }
                                    break;

                                case "SELECTED":
                                    {
                                        index = int.Parse(parts[1]);
                                        length = int.Parse(parts[2]);
                                        text = parts[3];
                                        RaiseOnSelectionChanged(index, length, text);
                                    }
                                    break;
                            }
                        }
                    }
                    break;
            }
        }
        catch (Exception ex)
        {
            await App.DisplayAlert("OnRawMessageReceived Error", ex.Message, "OK");
        }
    }
}
