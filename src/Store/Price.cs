/*
 * Holds one loaded product's identifier, price text, currency code and title. Store fills
 * identifier from the platform product id, so FindPrice needs the platform form, not the shared
 * id.
 */
using UnityEngine;

namespace Store{
	/// <summary>
	///	The price of the product.
	/// </summary>
	public class Price
	{
		/// <summary>
		/// The identifier.
		/// </summary>
		public string identifier;
		
		/// <summary>
		/// The price.
		/// </summary>
		public string price;
		
		/// <summary>
		/// Price's symbol. like "$".
		/// </summary>
		public string priceSymbol;
		
		/// <summary>
		/// The title.
		/// </summary>
		public string title;
		
		/// <summary>
		/// Initializes a new instance.
		/// </summary>
		/// <param name="identifier">product identifier.</param>
		/// <param name="price">Price.</param>
		/// <param name="priceSymbol">Price symbol.</param>
		/// <param name="title">Title.</param>
		public Price(string identifier,string price,string priceSymbol,string title)
		{
			this.identifier=identifier;
			this.price=price;
			this.priceSymbol=priceSymbol;
			this.title=title;
		}
		
		/// <summary>
		/// Finds the price from identifier in Price[].
		/// </summary>
		/// <returns>The price.</returns>
		/// <param name="prices">Prices.</param>
		/// <param name="identifier">Identifier.</param>
		public static Price FindPrice(Price[] prices,string identifier)
		{
			// Linear scan that returns the first match or null when none match; a null array
			// throws here.
			foreach(Price p in prices)
			{
				if(p.identifier==identifier)
				{
					return p;
				}
			}
			return null;
		}
	}
}
