/*
 * Declares two delegates over any arguments, one generic-returning, one void.
 */
using UnityEngine;

public class M<T> : MonoBehaviour
{
		public delegate T Lambda(params object[] args);	
}
public class M : MonoBehaviour
{
		public delegate void Lambda(params object[] args);	
}
