/// <summary>
/// Price of an in-app product as the Android market reports it.
/// </summary>
public class AndroidInnapPriceData
{
	public double price;
	public string currencyCode;
}
