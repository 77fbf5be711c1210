/*
 * Holds one store product's details, copied from a GoogleSkuInfo, and splits its formatted price
 * into a currency symbol and the remaining text.
 */
using System;


/**
 * A little class to hold the product details we're interested in
 */
public class IAPProduct {
		public string productId {get; private set;} 
		public string title {get; private set;} 
		public string price
		{
				get;
				private set;
		}
		public string description
		{
				get;
				private set;
		}
		public string currencySymbol
		{
				get;
				private set;
		}
		public string currencyCode
		{
				get;
				private set;
		}

		public IAPProduct(GoogleSkuInfo prod) {
				productId = prod.productId;
				title = prod.title;
				// Treats the first character as the symbol, so "$0.99" gives price "0.99" and
				// symbol "$". A symbol longer than one character is split after its first
				// character, and an empty price makes Substring throw.
				price = prod.price.Substring(1);
				currencySymbol = prod.price.Substring(0, 1);
				description = prod.description;
				currencyCode = prod.priceCurrencyCode;
		}

		/// <summary>
		/// Prints every field, with currencyCode labelled priceCurrencyCode.
		/// </summary>
		public override string ToString() {
				return String.Format("[IAPProduct[: productId: {0}, title: {1}, price: {2}, description: {3}, priceCurrencyCode: {4}, currencySymbol: {5}]", productId, title, price, description, currencyCode, currencySymbol);
		}

}
