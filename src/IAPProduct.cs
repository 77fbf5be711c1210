/*
 * Holds one store product's details, copied from a GoogleSkuInfo, and splits its formatted price
 * into the currency symbol before its first digit and the remaining text.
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
				// The symbol is the text before the first digit, so "US$0.99" gives symbol "US$"
				// and price "0.99"; an empty price gives two empty strings.
				int digit = 0;
				while (digit < prod.price.Length && !char.IsDigit(prod.price[digit])) {
						digit++;
				}
				price = prod.price.Substring(digit);
				currencySymbol = prod.price.Substring(0, digit);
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
