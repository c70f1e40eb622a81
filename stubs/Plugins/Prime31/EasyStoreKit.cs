// Stand-in for Prime31's EasyStoreKit (the iOS store plug-in): the component is added, nothing on it is called on Android.
using UnityEngine;

public class EasyStoreKit : MonoBehaviour
{
}
