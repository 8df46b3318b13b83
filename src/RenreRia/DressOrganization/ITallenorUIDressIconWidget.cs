/*
 * A widget that shows a dress or skin item's icon. The item data keeps the widget that shows it
 * now, and the dress code marks it selected when the item is worn and clears its "new" mark.
 */
namespace RenreRia.DressOrganization
{
public interface ITallenorUIDressIconWidget
{
    bool Selected
    {
        get;
        set;
    }

    bool IsNew
    {
        get;
        set;
    }
}

}
