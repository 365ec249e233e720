// Stands in for the Prime31 StoreKit plug-in: the code only names its types, so they are empty and nothing is ever bought.
namespace Prime31
{
	public class StoreKitBinding
	{
	}

	public class StoreKitEventListener
	{
	}

	public class StoreKitProduct
	{
	}

	public class StoreKitTransaction
	{
	}
}
