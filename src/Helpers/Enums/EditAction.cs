/*
 * Edit actions on an item: none, add, modify or delete.
 */
namespace Jetty_Mobile.Helpers.Enums;

public enum EditAction
{
    None,
    Add,
    Modify,
    Delete
}
