using UnityEngine;

public class MyPurchase : MonoBehaviour
{
	// Use this for initialization
	
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}

/// <summary>
/// Purchase identifier.
/// </summary>
public class PurchaseIdentifier
{
		/// <summary>
		/// The identifier.
		/// </summary>
		public string Identifier;
		/// <summary>
		/// The identifier android.
		/// </summary>
		public string IdentifierAndroid;
		/// <summary>
		/// The gold.
		/// </summary>
		public int Gold;
		/// <summary>
		/// The charge.
		/// </summary>
		public int Charge;
		/// <summary>
		/// The charge_d.
		/// </summary>
		public string Charge_Doller;
        
        
		/// <summary>
		/// The Android id is the store id with a fixed prefix in front.
		/// </summary>
		public PurchaseIdentifier (string identifier, int gold, int charge, string charge_d)
		{
				this.Identifier = identifier;
				this.IdentifierAndroid = "jp.melvolor." + identifier;
				this.Gold = gold;
				this.Charge = charge;
				this.Charge_Doller = charge_d;
		}
        
		/// <summary>
		/// The purchase identifiers.
		/// </summary>
		public static PurchaseIdentifier[] PurchaseIdentifiers = {
				new PurchaseIdentifier ("gold_1", 1, 100, "$0.99"),
				new PurchaseIdentifier ("gold_2", 7, 500, "$4.99"),
				new PurchaseIdentifier ("gold_3", 15, 1000, "$9.99"),
				new PurchaseIdentifier ("gold_4", 40, 2500, "$24.99"),
				new PurchaseIdentifier ("gold_5", 65, 4000, "$39.99"),
				new PurchaseIdentifier ("gold_6", 100, 5800, "$59.99")
		};


		/// <summary>
		/// Searchs the identifier.
		/// </summary>
		/// <returns>The identifier.</returns>
		/// <param name="identifier">Identifier.</param>
		public static PurchaseIdentifier SearchIdentifier (string identifier)
		{
				for (int i = 0; i < PurchaseIdentifiers.Length; i++) {
						if (PurchaseIdentifiers [i].Identifier == identifier) {
								return PurchaseIdentifiers [i];
						}
				}
				return null;
		}
    
		/// <summary>
		/// Searchs the identifier android.
		/// </summary>
		/// <returns>The identifier android.</returns>
		/// <param name="identifier">Identifier.</param>
		public static PurchaseIdentifier SearchIdentifierAndroid (string identifier)
		{
				for (int i = 0; i < PurchaseIdentifiers.Length; i++) {
						if (PurchaseIdentifiers [i].IdentifierAndroid == identifier) {
								return PurchaseIdentifiers [i];
						}
				}
				return null;
		}
    
		/// <summary>
		/// Identifierses this instance.
		/// </summary>
		/// <returns>The identifierses.</returns>
		public static string[] Identifiers ()
		{
				string[] identifiers = new string[PurchaseIdentifiers.Length];
				for (int i = 0; i < PurchaseIdentifiers.Length; i++) {
						identifiers [i] = PurchaseIdentifiers [i].Identifier;
				}
				return identifiers;
		}
    
		/// <summary>
		/// Identifierses the android.
		/// </summary>
		/// <returns>The identifiers android.</returns>
		public static string[] IdentifiersAndroid ()
		{
				string[] identifiers = new string[PurchaseIdentifiers.Length];
				for (int i = 0; i < PurchaseIdentifiers.Length; i++) {
						identifiers [i] = PurchaseIdentifiers [i].IdentifierAndroid;
				}
				return identifiers;
		}
}
