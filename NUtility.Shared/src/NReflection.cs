/*
 * Walks public properties by reflection, guided by two marker attributes: NReflectionCompare marks
 * leaf values to compare or collect, and NReflectionInspect marks objects to descend into. Each
 * result is named by a dotted path built from typeName and the property names. Results are
 * appended to the caller's list, which is never cleared.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace NUtility.Shared
{
	public class NReflectionVariance
	{
		public readonly string  TypeName;
		public readonly object  ValueA;
		public readonly object  ValueB;

		public NReflectionVariance( string typeName, object valueA, object valueB )
		{
			TypeName = typeName;
			ValueA = valueA;
			ValueB = valueB;
		}
	}
	
	public class NReflectionValue
	{
		public readonly string  TypeName;
		public readonly object  Value;

		public NReflectionValue( string typeName, object value )
		{
			TypeName = typeName;
			Value = value;
		}
	}

	[AttributeUsage(AttributeTargets.Property)]
	public class NReflectionCompare : Attribute { }

	[AttributeUsage( AttributeTargets.Property | AttributeTargets.Class)]
	public class NReflectionInspect : Attribute { }

	public static class NReflection
	{
		private static readonly Type TYPE_ATTRIBUTE_COMPARE = typeof(NReflectionCompare);
		private static readonly Type TYPE_ATTRIBUTE_INSPECT = typeof(NReflectionInspect);

		public static void GetAllPropertyVariance( string typeName, List<NReflectionVariance> values, object objA, object objB )
		{
			if( (objA==null) || (objB==null) ) { throw new Exception("Cannot compare null value(s)"); }
			if( objA.GetType()!=objB.GetType() ) { throw new Exception("Cannot compare different object types"); }

			var properties = objA.GetType().GetProperties();
			foreach( var info in properties )
			{
				// Compare is tested first, so a property carrying both attributes is only compared
				// and never descended into.
				if( Attribute.IsDefined(info,TYPE_ATTRIBUTE_COMPARE) )
				{
					var valueA = info.GetValue( objA, null );
					var valueB = info.GetValue( objB, null );
					// object.Equals treats two nulls as equal and compares boxed values by value.
					// For example, Gold of 5 against 7 under typeName 'Player' adds
					// ('Player.Gold', 5, 7).
					if( !Equals(valueA,valueB) )
					{
						values.Add( new NReflectionVariance(typeName+"."+info.Name,valueA,valueB) );
					}
				}
				else if( Attribute.IsDefined(info,TYPE_ATTRIBUTE_INSPECT) )
				{
					var valueA = info.GetValue( objA, null );
					if( valueA != null )
					{
						var valueB = info.GetValue( objB, null );
						// When only one side is null the difference is not recorded, and nested
						// values must share a runtime type or the recursive call throws.
						if( valueB != null )
						{
							GetAllPropertyVariance( typeName+"."+info.Name, values, valueA, valueB );
						}
					}
				}
			}
		}

		public static void GetAllPropertyValues( string typeName, List<NReflectionValue> values, object obj )
		{
			var properties = obj.GetType().GetProperties();
			foreach( var info in properties )
			{
				if( Attribute.IsDefined(info,TYPE_ATTRIBUTE_COMPARE) )
				{
					var value = info.GetValue( obj, null );
					values.Add( new NReflectionValue(typeName+"."+info.Name,value) );
				}
				else if( Attribute.IsDefined(info,TYPE_ATTRIBUTE_INSPECT) )
				{
					var value = info.GetValue( obj, null );
					if( value != null )
					{
						GetAllPropertyValues( typeName+"."+info.Name, values, value );
					}
				}
			}
		}
	}
}
