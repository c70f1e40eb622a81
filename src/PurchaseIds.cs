/*
 * Catalogs twelve store products, six granting gold and six granting guild points, each with an
 * id, yen and dollar price strings and a reward amount. GetIdentifiers registers every id with
 * Store, and the two lookups find a product by table position or by id.
 */
using UnityEngine;

public class PurchaseIds
{
		public static Store.Identifiers GetIdentifiers ()
		{
				Store.Identifiers ids = new Store.Identifiers ();

				foreach (var id in PurchaseIdentifiers) {
					// The same id is passed as both arguments.
					ids.Add (id.Id, id.Id);
				}

				return ids;
		}

		/// <summary>
		/// Every table entry uses T = IReward, so GenericType always returns typeof(IReward); the
		/// actual reward kind is found from Reward's runtime type.
		/// </summary>
		public class PurchaseId<T>where T : IReward
		{
				public string Id;
				public string ChargeYen;
				public string ChargeDollar;
				public IReward Reward;
		
				public PurchaseId (string id, string chargeyen, string chargedollar, T reward)
				{
						this.Id = id;
						this.ChargeYen = chargeyen;
						this.ChargeDollar = chargedollar;
						this.Reward = reward;                      
				}
		
				public System.Type GenericType { 
						get{ return typeof(T);}
				}
		}
		
		public class GoldReward : IReward
		{
				public GoldReward (int num)
				{
						this.RewardNum = num;
				}
		
				public int RewardNum { get; set; }
		}

		public class GuildPointReward : IReward
		{
				public GuildPointReward (int num)
				{
						this.RewardNum = num;
				}
				public int RewardNum{ get; set;}
		}

		/// <summary>
		/// Gold entries occupy positions 0 to 5 and guild point entries 6 to 11.
		/// </summary>
		static PurchaseId<IReward>[] PurchaseIdentifiers = {
		
					  new PurchaseId<IReward>("gold_1","100","$0.99", new GoldReward(1))
					, new PurchaseId<IReward>("gold_2","500","$4.99", new GoldReward(7))
					, new PurchaseId<IReward>("gold_3","1000","$9.99", new GoldReward(15))
					, new PurchaseId<IReward>("gold_4","2500","$24.99", new GoldReward(40))
					, new PurchaseId<IReward>("gold_5","4000","$34.99", new GoldReward(65))
					, new PurchaseId<IReward>("gold_6","5800","$54.99", new GoldReward(100))

					, new PurchaseId<IReward>("gp_1", "100", "$0.99", new GuildPointReward (100))
					, new PurchaseId<IReward>("gp_2", "500", "$4.99",new GuildPointReward (700))
					, new PurchaseId<IReward>("gp_3", "1000", "$9.99", new GuildPointReward (1500))
					, new PurchaseId<IReward>("gp_4", "2500", "$24.99", new GuildPointReward (4000))
					, new PurchaseId<IReward>("gp_5", "4000", "$34.99", new GuildPointReward (6500))
					, new PurchaseId<IReward>("gp_6", "5800", "$54.99", new GuildPointReward (10000))

				};

		public interface IReward
		{
				int RewardNum { get;set; }
		}

		/// <summary>
		/// Indexes outside 0 to 11 throw IndexOutOfRangeException.
		/// </summary>
		public static PurchaseId<IReward> GetPurchaseIdByIndex (int index)
		{                
				return PurchaseIdentifiers [index];
		}
		
		/// <summary>
		/// Returns the first entry whose id matches exactly and case-sensitively, or null.
		/// </summary>
		public static PurchaseId<IReward> GetPurchaseId (string id)
		{
				foreach (var i in PurchaseIdentifiers) {
						if (i.Id == id) {
								return i;
						}
				}
				return null;
		}
}
