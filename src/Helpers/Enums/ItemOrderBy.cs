/*
 * Sort keys for item lists, written in lowercase and numbered from zero.
 */
namespace Jetty_Mobile.Helpers.Enums;

public enum ItemOrderBy
{
    author,
    date,
    id,
    include,
    include_slugs,
    menu_order,
    modified,
    parent,
    relevance,
    slug,
    title,
}
