/// <summary>
/// Receives purchase results: the product id on success, a message on failure.
/// </summary>
public interface IPurchaseListener
{
    void OnProductPurchased(string productId);
    void OnProductFailed(string message);
}
