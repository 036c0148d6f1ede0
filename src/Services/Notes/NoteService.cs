/*
 * Wraps the notes endpoints: create, update, delete, fetch one, list pages, and find the user's
 * own note, which is the note matching AppSettings.UserNotesTitle. Each method catches and logs
 * exceptions and returns a neutral result (0, false, an empty model or an empty list) instead of
 * throwing. GetMyNoteDetail may call CreateNote to create the user's note when none is found.
 * GetNoteList calls GetMyNoteDetail without creation, only to learn which id to exclude.
 * UpdateNote hands new notes over to CreateNote.
 */
using Jetty_Mobile.Helpers.ErrorLog;
using Jetty_Mobile.Models.Notes;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using System.Text.Json;
using Jetty_Mobile.Helpers.Constants;
using Jetty_Mobile.Helpers.Utility;
using Jetty_Mobile.Helpers.Settings;
using Jetty_Mobile.Helpers.Enums;
using Telerik.Maui.Controls.Compatibility;

namespace Jetty_Mobile.Services.Notes
{
    public class NoteService : BaseService, INoteService
    {
        public async Task<int> CreateNote(NoteModel note)
        {
            NoteModel addResult = new NoteModel();

            // An id of 0 marks an unsaved note, and it is cleared to null before the note is
            // posted.
            if (note.id == 0)
                note.id = null;

            // Every created note is posted with publish status, overriding whatever status the
            // caller set.
            note.status = JettyItemStatus.publish.ToString();
            try
            {
                string url = ServiceEndpointUrls.CreateNote.GetURL();
                addResult = await _httpRequester.PostAsyncWithCustomContentResult<NoteModel>(url, note);
            }
            catch (Exception ex)
            {
                ErrLog.Log(ex);
            }

            // Returns 0 when the service gives back no note; otherwise returns the id on the
            // returned note.
            return (addResult == null ? 0 : addResult.id.Value);
        }

        public async Task<bool> DeleteNote(NoteModel note)
        {
            bool success = false;
            try
            {
                string url = ServiceEndpointUrls.DeleteNote.SetNamelessParam(note.id).GetURL();
                var response = await _httpRequester.DeleteAsync(url);
                // Success is judged from the HTTP response by HttpUtil rather than from a response
                // body.
                success = HttpUtil.WasOperationSuccessful(response);
            }
            catch (Exception ex)
            {
                ErrLog.Log(ex);
            }
            return success;
        }

        public async Task<NoteModel> GetNoteDetail(int noteID)
        {
            NoteModel detail = new NoteModel();
            try
            {
                string url = ServiceEndpointUrls.GetNoteDetail.SetNamelessParam(noteID).GetURL();
                detail = await _httpRequester.GetAsync<NoteModel>(url);
                // CleanupModel runs on every note returned by the detail, list and user-note
                // queries before callers see it.
                detail.CleanupModel();
            }
            catch (Exception ex)
            {
                ErrLog.Log(ex);
            }

            return detail;
        }

        public async Task<NoteModel> GetMyNoteDetail(bool AddIfNotFound=true)
        {
            NoteModel retNote = new NoteModel();

            try
            {
                // Asks for at most one published or draft note matching the user-notes title, so
                // only the first match the service returns is used.
                string url = ServiceEndpointUrls.GetNoteList
                    .SetParam("status", $"{JettyItemStatus.publish},{JettyItemStatus.draft}")
                    .SetParam("per_page", 1)
                    .SetParam("page", 1)
                    .SetParam("search", AppSettings.UserNotesTitle)
                    .GetURL();

                List<NoteModel> retList = await _httpRequester.GetAsync<List<NoteModel>>(url);

                if (retList.Count > 0)
                {
                    retNote = retList[0];
                    retNote.CleanupModel();
                }
                else if (AddIfNotFound)
                {
                    // With no match, an empty published note carrying that title is created, and
                    // it takes the id that CreateNote returns (0 if creation returned nothing).
                    retNote = new NoteModel(
                        title: AppSettings.UserNotesTitle , 
                        contents: "", 
                        status: JettyItemStatus.publish);
                    int newID = await CreateNote(retNote);
                    retNote.id = newID;

                }
            }
            catch (Exception ex)
            {
                ErrLog.Log(ex);
            }
            return retNote;
        }


        /// <summary>
        /// Chooses which filters GetNoteList adds. The draft-inclusive values add a
        /// publish-and-draft status filter, and the ExcludeUser values exclude the user's own note;
        /// PublishedOnly adds neither.
        /// </summary>
        public enum NoteListAttributes
        {
            PublishedOnly = 0,
            PublishedAndDraft = 1,
            PublishedExcludeUser = 2,
            PublishedAndDraftExcludeUser = 3
        }
        public async Task<IEnumerable<NoteModel>> GetNoteList(string searchValue, int skip, int take, 
            NoteListAttributes attributes=NoteListAttributes.PublishedAndDraftExcludeUser)
        {
            List<NoteModel> retList = new List<NoteModel>();

            int pageNumber = (skip / take) + 1;

            // Looks up the user's note without creating one, only to supply its id to the exclude
            // filter.
            NoteModel myNotes = await GetMyNoteDetail(false);

            try
            {
                // SetNotEmptyParam adds the search term only when it has a value, and each
                // SetParamIf adds its parameter only when its condition holds.
                string url = ServiceEndpointUrls.GetNoteList
                    .SetParam("per_page", take)
                    .SetParam("page", pageNumber)
                    .SetNotEmptyParam("search", searchValue)
                    .SetParamIf(
                        "status", 
                         $"{JettyItemStatus.publish},{JettyItemStatus.draft}",
                        (attributes == NoteListAttributes.PublishedAndDraft ||
                         attributes == NoteListAttributes.PublishedAndDraftExcludeUser))
                    .SetParamIf(
                        "exclude",
                         myNotes.id.Value,
                        (attributes == NoteListAttributes.PublishedExcludeUser ||
                         attributes == NoteListAttributes.PublishedAndDraftExcludeUser))
                    .GetURL();

                List<NoteModel> list = await _httpRequester.GetAsync<List<NoteModel>>(url);

                foreach(NoteModel item in list)
                {
                    item.CleanupModel();
                    retList.Add(item);
                }
            }
            catch (Exception ex)
            {
                ErrLog.Log(ex);
            }
            return retList;
        }

        public async Task<bool> UpdateNote(NoteModel note)
        {
            bool success = false;

            // Only an id of exactly 0 is treated as new and routed through CreateNote; any other
            // id is posted to the update endpoint.
            if (note.id == 0)
            {
                int newID = await CreateNote(note);
                // Creation counts as success only when a positive id comes back.
                success = (newID > 0);
            }
            else
            {
                try
                {
                    string url = ServiceEndpointUrls.UpdateNote.SetNamelessParam(note.id).GetURL();
                    HttpResponseMessage result = await _httpRequester.PostAsync(url, note);
                    success = HttpUtil.WasOperationSuccessful(result);

                }
                catch (Exception ex)
                {
                    ErrLog.Log(ex);
                    success = false;
                }
            }


            return success;
        }

    }
}
