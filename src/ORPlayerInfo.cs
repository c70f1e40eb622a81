/*
 * Keeps one networked record per player (slot number, ready flag, master-client flag) and syncs it
 * through Photon view serialization. The owning copy refreshes Id each frame from ORCharaManager.
 * When writing, it works out readiness and sends three values. Remote copies read the same three
 * values in the same order.
 */
using UnityEngine;

public class ORPlayerInfo : MonoBehaviour {
		public PhotonView PhotonView;

		//[internal]
		public bool IsMine;
		private GameObject orCharaManager;
		public RoomLower roomLower;

		public int Id;
		public bool IsReady;
		public bool IsMasterClient;

		// Use this for initialization
		void Start () {		
			// OROnlineManager finds this object by this exact name, adds it to its PlayerInfo list
			// and then renames it.
			name = "ORPlayerInfo";
			orCharaManager = GameObject.Find ("ORCharaManager");
			roomLower = FindObjectOfType<RoomLower> ();

		}
		
		// Update is called once per frame
		void Update () {
			if(IsMine){			
				if(orCharaManager==null){
					Id = 0;
				}else{				
					Id = orCharaManager.GetComponent<ORCharaManager> ().GetMyNumber();
				}			
			}		
		
		}


		public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info) {
			if (stream.isWriting) {
				// The master client always counts as ready. Without a RoomLower in the scene the
				// player counts as not ready.
				bool isRdy;
				if(roomLower == null) {
					isRdy = false;
				} else if(PhotonNetwork.isMasterClient){
					isRdy = true;
				} else {
					isRdy = roomLower.IsReady;	
				}
				IsReady = isRdy;
				bool isMC = PhotonNetwork.isMasterClient;
				IsMasterClient = isMC;

				// The write order Id, ready, master must match the read order below, or the values
				// land in the wrong fields.
				stream.Serialize (ref Id);				
				stream.Serialize (ref isRdy);
				stream.Serialize (ref isMC);
				
			} else {
				int rid=0;
				bool rrdy=false;
				bool rmc = false;

				stream.Serialize(ref rid);
				stream.Serialize(ref rrdy);
				stream.Serialize(ref rmc);
				
				Id = rid;
				IsReady = rrdy;
				IsMasterClient = rmc;
			}
		}
}
