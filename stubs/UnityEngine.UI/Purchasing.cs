// Stand-in for UnityEngine.Purchasing.Product (Unity IAP): only named as a callback parameter type.
namespace UnityEngine.Purchasing
{
    public class Product
    {
    }
}
