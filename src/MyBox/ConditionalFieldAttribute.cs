/*
 * Field attribute whose constructor stores the name of another field, an inverse flag and any
 * number of values to compare against, all kept in readonly fields.
 */
using System;
using UnityEngine;
namespace MyBox
{
	[AttributeUsage(AttributeTargets.Field)]
	public class ConditionalFieldAttribute : PropertyAttribute
	{
		//fieldToCheck is the name of the field to check
		private readonly string _fieldToCheck;
		private readonly object[] _compareValues;
		private readonly bool _inverse;
		public ConditionalFieldAttribute(string fieldToCheck, bool inverse = false, params object[] compareValues)
		{
			this._fieldToCheck = fieldToCheck;
			this._compareValues = compareValues;
			this._inverse = inverse;
		}
	}
}
