/*
 * A widget that shows a category button of the dress panel.
 */
namespace RenreRia.DressOrganization
{
public interface ITallenorUIDressCategoryWidget
{
}

}
