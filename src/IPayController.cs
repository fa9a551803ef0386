/// <summary>
/// PayController's delegate: told whether a purchase was paid.
/// </summary>
public interface IPayController
{
	void BuySecces(bool is_result);
}
