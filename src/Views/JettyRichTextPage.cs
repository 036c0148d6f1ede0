using CommunityToolkit.Mvvm.Messaging;
using Jetty_Mobile.Helpers.AppMessaging;
using Jetty_Mobile.Helpers.AppMessaging.Messages.Common;
using Jetty_Mobile.Helpers.Settings;
using Jetty_Mobile.Models;
using Jetty_Mobile.Models.Templates;
using Jetty_Mobile.Resources.Localization;
using Jetty_Mobile.Views.Templates;
using Microsoft.Extensions.DependencyInjection;
using Mopups.Services;
using Jetty_Mobile.Resources.Controls;
using Jetty_Mobile.ViewModels;
using Autofac;
using Jetty_Mobile.Views.TalkingPoints;
using Jetty_Mobile.Models.TalkingPoints;

namespace Jetty_Mobile.Views
{
    /// <summary>
    /// This class provides an `abstract` view code-behind parent class that caters to the common
    /// implementation of RTE content editing. It is derived from the more general `BaseDetailPage` 
    /// class and assumes the viewmodel for the page is also `BaseDetailPageViewModel` derived. 
    /// </summary>
    public abstract class JettyRichTextPage<TModel, TViewModel> : BaseDetailPage<TModel, TViewModel>
        where TModel : BaseModel, new()
        where TViewModel : BaseDetailPageViewModel<TModel>, new()
    {
        /// <summary>
        /// Get/Set a reference to the Quill editor control responsible for RTE editing.
        /// </summary>
        public JettyQuillEditor RichTextEditor { get; set; } = null;
        /// <summary>
        /// Get/Set the template parent id to monitor.
        /// </summary>
        public int TemplateParentId { get; set; } = 0;
        /// <summary>
        /// Get/Set the Template type to monitor.
        /// </summary>
        public string TemplateFilter { get; set; } = "";
        /// <summary>
        /// Get/Set the Template title to monitor.
        /// </summary>
        public string TemplateTitle { get; set; } = "";
        /// <summary>
        /// Get/Set the talking point type to monitor.
        /// </summary>
        public string TalkingPointFilter { get; set; } = "";

        /// <summary>
        /// Flag indicating whether the RTE should display talking points.
        /// </summary>
        public bool CanInjectTalkingPoints { get; set; } = true;
        /// <summary>
        /// Flag indicating whether the RTE should display templates.
        /// </summary>
        public bool CanInjectTemplates { get; set; } = true;
        /// <summary>
        /// A Timer used to poll the keyboard state and modify the UI if the keyboard
        /// is up, which will then show a larger portion of the rich text editor.
        /// </summary>
        public Timer KeyboardEventTimer { get; set; } = null;
        /// <summary>
        /// Flag indicating that the keyboard was opened at one time and so should be closed when appropriate.
        /// </summary>
        public bool WasKeyboardOpened { get; set; } = false;
        /// <summary>
        /// Flag indicating whether the page wants to be resized when the keyboard is up.
        /// </summary>
        public bool AdjustsHeightForKeyboard { get; set; } = true;

        /// <summary>
        /// Constructor.
        /// </summary>
        public JettyRichTextPage()
        {
            // Create a timer to handle keyboard visibility
            KeyboardEventTimer = new Timer
            (
                _ => KeyboardTimerCallback(),
                null,
                TimeSpan.Zero,
                TimeSpan.FromMilliseconds(5000)
            );
        }

        /// <summary>
        /// Destructor.
        /// </summary>
        ~JettyRichTextPage()
        {
            // Disable the timer
            if (KeyboardEventTimer != null)
            {
                // A finalizer runs at an unpredictable time on the finalizer thread.
                // OnDisappearing is the point where the timer is stopped promptly.
                KeyboardEventTimer.Dispose();
                KeyboardEventTimer = null;
            }
        }

        /// <summary>
        /// Called when the Timer is ready to call back for checking the keyboard state.
        /// </summary>
        private async void KeyboardTimerCallback()
        {
            // This runs on a thread-pool thread every 5000 ms, starting at once, so the editor
            // height can trail a keyboard change by up to five seconds. Being async void, a slow
            // tick does not delay the next one. Clearing AdjustsHeightForKeyboard stops the
            // resizing but not the ticks.
            if (!AdjustsHeightForKeyboard) return; // This can be overridden by refined classes

            // Is the soft keyboard up?
            if (App.IsSoftKeyboardOpen)
            {
                // Fix for the amount of space used by rich text editing - avoids excess
                // scrolling/dragging.
                if (RichTextEditor != null)
                {
                    // The editor is shrunk before the selection is scrolled, so the scroll is
                    // worked out against the smaller editor the keyboard leaves room for.
                    await RichTextEditor.SetEditorHeight("25%");
                    await RichTextEditor.ScrollSelectionIntoView();
                    // The flag is set only when an editor exists, so a page with no editor never
                    // attempts the 80% restore.
                    WasKeyboardOpened = true;
                }
            }
            else
            {
                // We use the WasKeyboardOpened flag to avoid messing with the editor height
                // if the keyboard was never up in the first place.
                if (RichTextEditor != null && WasKeyboardOpened)
                {
                    // The restore runs once per keyboard opening. Clearing the flag stops later
                    // ticks with the keyboard down from resending the height.
                    await RichTextEditor.SetEditorHeight("80%");
                    WasKeyboardOpened = false;
                }
            }
        }

        /// <summary>
        /// Called when the page is about to appear.
        /// </summary>
        protected override void OnAppearing()
        {
            // Restart the timer disabled when the page disappeared
            if (KeyboardEventTimer == null)
            {
                // OnDisappearing disposes and nulls the timer, so it is rebuilt here. The null
                // check keeps the constructor's timer from being duplicated on first appearance. A
                // due time of zero checks the keyboard straight away.
                KeyboardEventTimer = new Timer
                (
                    _ => KeyboardTimerCallback(),
                    null,
                    TimeSpan.Zero,
                    TimeSpan.FromMilliseconds(5000)
                );
            }

            // Complete the process
            base.OnAppearing();
        }

        /// <summary>
        /// Called when the page is about to disappear.
        /// </summary>
        protected override void OnDisappearing()
        {
            // Disable the timer
            if (KeyboardEventTimer != null)
            {
                // Nulling the field is what tells OnAppearing to build a new timer. A callback
                // already under way can still finish after this.
                KeyboardEventTimer.Dispose();
                KeyboardEventTimer = null;
            }

            // Complete the process
            base.OnDisappearing();
        }

        /// <summary>
        /// Method used to wire up all the handlers for events from the rich-text editor.
        /// </summary>
        /// <remarks>
        /// This method handles the following events:
        /// 1) OnInjectTalkingPoint - fired when the talking point button
        /// is pressed from the RTE toolbar.
        /// 2) OnInjectTemplate - fired when the template button is pressed
        /// 3) OnEditorReady - fired when the RTE is fully initialized.
        /// </remarks>
        public async void WireupEditor(JettyQuillEditor editor)
        {
            try
            {
                // Store a copy of the RTE for convenience
                RichTextEditor = editor;

                // Handle RTE events
                RichTextEditor.OnInjectTalkingPoint += RichTextEditor_OnInjectTalkingPoint;
                // Handlers are added on every call, so wiring the same editor twice makes each
                // editor event run twice.
                RichTextEditor.OnInjectTemplate += RichTextEditor_OnInjectTemplate;
                RichTextEditor.OnEditorReady += RichTextEditor_OnEditorReady;
            }
            catch (Exception ex)
            {
                await App.DisplayAlert("WireupEditor Error", ex.Message, "OK");
            }
        }

        /// <summary>
        /// RTE Event - This method is called when the Rich Text editor is fully initialized and ready for interaction.
        /// This handler allows the program logic to ask the RTE to hide a toolbar button.
        /// </summary>
        private async void RichTextEditor_OnEditorReady(object sender, EventArgs e)
        {
            // Each toolbar button shows only when the app setting and this page's own flag are
            // both true. It is set here because the editor has just reported that it is ready.
            try
            {
                // See if the parent has access to TalkingPoints, 
                // if so, we can show/hide the user button based on whether there are results
                await RichTextEditor.ShowToolbarButton(
                    "Talking Point", AppSettings.AreTalkingPointsAvailable && CanInjectTalkingPoints);

                // See if the parent has access to Templates,
                // if so, we can show/hide the user button based on whether there are results
                await RichTextEditor.ShowToolbarButton(
                    "Template", AppSettings.AreTemplatesAvailable && CanInjectTemplates);
            }
            catch (Exception ex)
            {
                await App.DisplayAlert("RichTextEditor_OnEditorReady Error", ex.Message, "OK");
            }
        }

        /// <summary>
        /// RTE Event - Handles the injection of a template into the RTE.
        /// </summary>
        private async void RichTextEditor_OnInjectTemplate(object sender, EventArgs e)
        {
            // Any failure here, including a null editor, ends in an alert rather than an unhandled
            // exception from this async void handler.
            try
            {
                // In case the RTE has the focus, touching a toolbar button doesn't drop
                // the focus so on Android, the RTE shows up if the soft-keyboard was
                // open. We can bypass this by forcing the RTE to drop focus.
                RichTextEditor?.DropFocus();

                // Open a template chooser
                _messenger.Register<ItemSelectedNotification<TemplateModel>>(this, OnTemplateSelectedNotification);
                // The listener is registered before the popup is pushed so the selection
                // notification has a recipient. It removes itself on the first notification, so
                // each button press handles at most one selection.
                await MopupService.Instance.PushAsync(new MauiTemplateSelectPopup(
                    TemplateParentId, TemplateFilter, TemplateTitle), true);
            }
            catch (Exception ex)
            {
                await App.DisplayAlert("WireupEditor Error", ex.Message, "OK");
            }
        }

        /// <summary>
        /// Called when the user selects a template from the following:
        ///     - Settings|Templates page (MauiTemplatePage)
        ///     - The UI-link that lets the user display the template library (MauiTemplateSelectPopup)
        /// </summary>
        private async void OnTemplateSelectedNotification(object recipient, ItemSelectedNotification<TemplateModel> message)
        {
            // Disable the messenger
            _messenger.Unregister<ItemSelectedNotification<TemplateModel>>(this);

            // Only process when the user selected one
            if (message.WasSelected)
            {
                try
                {
                    // Update the RTE content
                    TemplateModel templateSelected = message.ItemSelected;
                    // Only the raw content is inserted. It is appended after the existing text.
                    UpdateRichTextContent(templateSelected.titleText, templateSelected.content.raw);
                }
                catch (Exception ex)
                {
                    await App.DisplayAlert("Insert Error", ex.Message, "OK");
                }
            }
        }

        /// <summary>
        /// RTE Event - Handles the injection of a talking point into the RTE.
        /// </summary>
        private async void RichTextEditor_OnInjectTalkingPoint(object sender, EventArgs e)
        {
            try
            {
                // In case the RTE has the focus, touching a toolbar button doesn't drop
                // the focus so on Android, the RTE shows up if the soft-keyboard was
                // open. We can bypass this by forcing the RTE to drop focus.
                RichTextEditor?.DropFocus();

                // Open a talking point chooser
                _messenger.Register<ItemSelectedNotification<TalkingPointModel>>(this, OnTalkingPointSelectedNotification);
                // As with templates, registering first and unregistering on the first notification
                // ties one selection to one button press.
                await MopupService.Instance.PushAsync(new MauiTalkingPointPopup(TalkingPointFilter), true);
            }
            catch (Exception ex)
            {
                await App.DisplayAlert("RichTextEditor_OnInjectTalkingPoint Error", ex.Message, "OK");
            }
        }

        /// <summary>
        /// Called when the user selects a Talking Point from the table provided (either by launching
        /// this page from the Settings/Talking Points menu item, or from launching it from the UI 
        /// control similar to the Template UI control. 
        /// </summary>
        private async void OnTalkingPointSelectedNotification(object recipient, ItemSelectedNotification<TalkingPointModel> message)
        {
            // Disable the messenger
            _messenger.Unregister<ItemSelectedNotification<TalkingPointModel>>(this);

            // Only process when the user selected one
            if (message.WasSelected)
            {
                try
                {
                    // Update the RTE content
                    TalkingPointModel selectedItem = message.ItemSelected;
                    // The talking point's raw content is appended after the existing editor text.
                    UpdateRichTextContent(selectedItem.titleText, selectedItem.content.raw);
                }
                catch (Exception ex)
                {
                    await App.DisplayAlert("Insert Error", ex.Message, "OK");
                }
            }
        }

        /// <summary>
        /// Method called when a hardware back-button is pressed on a page. This is a convenience
        /// method that ensures the RTE drops any focus it has before passing control back to the 
        /// parent implementation
        /// </summary>
        public override async void HandleBackButtonPress()
        {
            // Force the RTE to drop focus allowing for a smooth exit from the page
            try
            {
                // Focus is dropped before the base back handling. If this throws, including when
                // no editor is wired up, the base handler is skipped and the page stays open.
                await RichTextEditor.DropFocus();
                base.HandleBackButtonPress();
            }
            catch (Exception ex)
            {
                await App.DisplayAlert("HandleBackButtonPress Error", ex.Message, "OK");
            }
        }

        /// <summary>
        /// Called when the user is about to save the "dirty" data for this page
        /// or when a skip-next page is going to collect data for a page above 
        /// itself in the navigation stack (this can happen if 3 or 4 submenu levels
        /// are presented to the user of which 2 or more levels are skip-pages). 
        /// </summary>
        public override async Task CollectDataToSave()
        {
            try
            {
                // See if the RTE control has the focus
                var isOpen = await RichTextEditor.HasFocus();
                // Focus is queried first so DropFocus is only sent when the editor actually holds
                // it.
                if (isOpen)
                {
                    // Force the RTE to drop focus, otherwise the SetText may not work
                    await RichTextEditor.DropFocus();
                }

                // HTML is read back only for dirty pages, so an unchanged page never pushes editor
                // content into the viewmodel.
                if (_viewModel.IsDirty)
                {
                    // Get the updated HTML
                    try
                    {
                        var updatedHTML = await RichTextEditor.GetHtml();
                        _viewModel.SetRichTextContent(updatedHTML);
                    }
                    catch (Exception ex)
                    {
                        // This inner catch lets a failed read show its own "Save Error" without
                        // reaching the outer handler.
                        await App.DisplayAlert("Save Error", ex.Message, "OK");
                    }
                }
            }
            catch (Exception ex)
            {
                await App.DisplayAlert("CollectDataToSave Error", ex.Message, "OK");
            }
        }

        /// <summary>
        /// Called when the RTE is about to appear to ensure it having its content reloaded
        /// (required when the page is re-used with different content).
        /// </summary>
        public override async Task RestoreData()
        {
            // Set the RTE contents based on the item stored in the viewmodel
            try
            {
                var updatedHTML = _viewModel.GetRichTextContent();
                // The editor content is replaced outright with the viewmodel's copy, so content
                // from the page's previous use is discarded.
                await RichTextEditor.SetHtml(updatedHTML);
            }
            catch (Exception ex)
            {
                // The dirty flag is cleared after this even when loading failed, because the reset
                // sits outside the try.
                await App.DisplayAlert("Data Restore Error", ex.Message, "OK");
            }
            
            // Reset the "dirty" flag
            _viewModel.IsDirty = false;
        }

        /// <summary>
        /// Called when the application should prompt to save data (i.e. the user edits content).
        /// </summary>
        public async void OnContentChanged(object sender, EventArgs e)
        {
            // Signal that we're "dirty" and need to save data.
            try
            {
                _viewModel.IsDirty = true;
                // The toolbar is refreshed right after the flag is set, so it reflects the unsaved
                // state.
                UpdateToolbar();
            }
            catch (Exception ex)
            {
                await App.DisplayAlert("OnContentChanged Error", ex.Message, "OK");
            }
        }

        /// <summary>
        /// Method that responds to when the user selects a template or a talking point.
        /// The behavior desired is to insert the content at the end of the current content rather
        /// than replacing any content. 
        /// </summary>
        /// <remarks>
        /// SetHtml behavior - each call to SetHtml discards prior content, there is no way to append, therefore
        /// the new content is added to the end of the current HTML and the combined HTML is set again.
        /// </remarks>
        public virtual async void UpdateRichTextContent(string title, string content)
        {
            try
            {
                var updatedHTML = await RichTextEditor.GetHtml();
                updatedHTML += content;
                // Because SetHtml replaces everything, the full combined HTML is sent. For
                // example, "<p>A</p>" plus "<p>B</p>" is set as "<p>A</p><p>B</p>".
                await RichTextEditor.SetHtml(updatedHTML);
                // An insertion counts as an edit, so the page is marked dirty and will prompt to
                // save.
                _viewModel.IsDirty = true;
            }
            catch (Exception ex)
            {
                await App.DisplayAlert("UpdateRichTextContent Error", ex.Message, "OK");
            }
        }
    }
}
