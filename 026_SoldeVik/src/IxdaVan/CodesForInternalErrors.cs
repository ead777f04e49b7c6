// Written from its callers (the KML and image export helpers), as no file holds it: the internal error codes
// that their messages name ("Internal error {0}").
namespace IxdaVan
{
    internal enum CodesForInternalErrors
    {
        INT_ERR_662 = 662,
        INT_ERR_663 = 663,
        INT_ERR_664 = 664,
        INT_ERR_665 = 665,
        INT_ERR_666 = 666,
        INT_ERR_667 = 667,
        INT_ERR_668 = 668,
        INT_ERR_669 = 669,
        INT_ERR_670 = 670,
        INT_ERR_671 = 671,
        INT_ERR_672 = 672,
        INT_ERR_673 = 673,
        INT_ERR_674 = 674,
        INT_ERR_675 = 675,
        INT_ERR_676 = 676,
        INT_ERR_677 = 677
    }
}
