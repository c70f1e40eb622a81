using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the chat participants whose HUD labels show what they say.
/// </summary>
public class ChatManager : MonoBehaviour {

	public static ChatManager instance;

	public List<ChatParticipant> participants = new List<ChatParticipant>();

	void Awake() {
		instance = this;
	}

	void OnDestroy() {
		if (instance == this) {
			instance = null;
		}
	}

	public void AddParticipant(ChatParticipant participant) {
		participants.Add(participant);
	}
}
