/*
 * Gives each instance a hash code taken from a shared counter at construction, so instances get 0,
 * 1, 2 and onward in creation order.
 */
using System;
using System.Xml.Serialization;

namespace NUtility.Shared
{
	#pragma warning disable 0660
	[Serializable]
	public abstract class SbHashedObject
	{
		[NonSerialized][XmlIgnore] private static int _hashInc;
		[NonSerialized][XmlIgnore] private readonly int _hashCode;
		
		protected SbHashedObject()
		{
			_hashCode = _hashInc++;
		}

		public override int GetHashCode()
		{
			return _hashCode;
		}
	}
	#pragma warning restore 0660
}
