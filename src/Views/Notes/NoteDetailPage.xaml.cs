/*
 * Opens a note in the shared rich-text page. The view model is built from the note and bound, and
 * WireupEditor connects QuillEditor to it.
 */
using Jetty_Mobile.Models.Notes;
using Jetty_Mobile.ViewModels.Notes;

namespace Jetty_Mobile.Views.Notes;

public partial class NoteDetailPage : JettyRichTextPage<NoteModel, NoteDetailPageViewModel>
{
    public NoteDetailPage(NoteModel note)
    {
        InitializeComponent();

        _viewModel = new NoteDetailPageViewModel(note);

        BindingContext = _viewModel;

        // Editor adjusts on its own
        AdjustsHeightForKeyboard = false;

        WireupEditor(QuillEditor);
    }
}
