/*
 * Backs the detail page for a single note. Both constructors resolve the note service from the
 * app's Autofac container, and the rich-text editor reads and writes the HTML held in
 * EditItem.content.raw. Saving runs through IsDataValid, GetInvalidDataMessage and SaveData.
 * IsDataValid stores a reason string that GetInvalidDataMessage later returns, so it must run
 * first for the message to match the current edit. SaveData sends EditItem to the note service
 * and, on success, calls ApplyDataChanges before returning a localized status string.
 */
using System.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using Jetty_Mobile.Models.Notes;
using Jetty_Mobile.Services.Notes;
using Jetty_Mobile.Resources.Localization;
using Autofac;
using Jetty_Mobile.Models.Common;
using System.Reflection.Emit;

namespace Jetty_Mobile.ViewModels.Notes
{
    public class NoteDetailPageViewModel : BaseDetailPageViewModel<NoteModel>
    {
        #region Private Properties
        private INoteService _noteService;

        /// <summary>
        /// Written by IsDataValid and empty whenever the title check passes.
        /// </summary>
        private string _dataInvalidReason { get; set; } = "";
        #endregion

        #region Public Properties
        #endregion

        #region Public Commands
        #endregion

        #region Constructors
        public NoteDetailPageViewModel() : base()
        {
            _noteService = App.Container.Resolve<INoteService>();
        }
        public NoteDetailPageViewModel(NoteModel note) : base(note)
        {
            _noteService = App.Container.Resolve<INoteService>();
            // Only a null note reaches the CleanupModel calls on the saved and edited copies; a
            // supplied note is left as the base constructor set it.
            if (note == null)
            {
                SavedItem.CleanupModel();
                EditItem.CleanupModel();
            }
        }
        #endregion

        #region Public methods

        public override string GetRichTextContent()
        {
            // Yields null when the note has no content object; the null-forgiving operator only
            // silences the compiler warning.
            return EditItem.content?.raw!;
        }

        public override void SetRichTextContent(string html)
        {
            // Creates the content object on demand, so the editor can write HTML into a note that
            // arrived without content.
            if(EditItem.content == null)
            {
                EditItem.content = new ItemContent();
            }
            EditItem.content.raw = html;
        }

        #endregion

        #region SaveData implmentation

        public override bool IsDataValid()
        {
            // Validity and reason are reset on each call, so a title fixed since the last check
            // also clears the old message.
            DataIsValid = true;

            _dataInvalidReason = "";

            // Only the title is checked: null or empty raw text fails, while whitespace-only text
            // passes.
            if (string.IsNullOrEmpty(EditItem.title.raw))
            {
                DataIsValid = false;

                _dataInvalidReason = "Missing Title";
                
            }

            return DataIsValid;
        }

        public override string GetInvalidDataMessage()
        {
            return _dataInvalidReason;
        }

        public async override Task<string> SaveData()
        {
            // Every save goes through UpdateNote; this page has no separate create path.
            bool result = await _noteService.UpdateNote(EditItem);

            if(result)
            {
                // On success the UI refresh and ApplyDataChanges run before the OK string is
                // returned; on failure neither runs and the generic error string is returned.
                EditItem.ForceUIUpdate();
                ApplyDataChanges();

                return AppStrings.SaveData_Ok;
            }

            return AppStrings.SaveData_DefaultEntryErrorsMessage;
        }

        #endregion

    }
}
