using System;
using UnityEngine;

namespace MMT
{
	/// <summary>
	/// Streaming assets link attribute.  The movies need to be inside the streaming assets folder.
	/// </summary>
	public class StreamingAssetsLinkAttribute : PropertyAttribute
	{
		public StreamingAssetsLinkAttribute(Type a_type, string a_label)
		{
			// Both values are only set here, so they stay fixed after construction.
			LinkType = a_type;
			Label = a_label;
		}

		
		public Type LinkType
		{
			get;
			private set;
		}

		
		public string Label
		{
			get;
			private set;
		}
	}
}
