/*
 * Declares the asynchronous note operations: create, delete, lookups by id or of the caller's own
 * note, paged search listing, and update.
 */
using Jetty_Mobile.Models.Notes;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Jetty_Mobile.Services.Notes;

public interface INoteService
{
    Task<int> CreateNote(NoteModel note);
    Task<bool> DeleteNote(NoteModel note);
    Task<NoteModel> GetNoteDetail(int noteID);
    Task<NoteModel> GetMyNoteDetail(bool AddIfNotFound = true);
    /// <summary>
    /// The default filter is an enum nested in the concrete NoteService class, so this interface
    /// depends on that class.
    /// </summary>
    Task<IEnumerable<NoteModel>> GetNoteList(string searchValue, int skip, int take, NoteService.NoteListAttributes attributes = NoteService.NoteListAttributes.PublishedAndDraftExcludeUser);
    Task<bool> UpdateNote(NoteModel note);
}
