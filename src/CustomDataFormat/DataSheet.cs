/*
 * Declares DataSheet, a class with no fields, properties or methods.
 */
using UnityEngine;
using CustomDataFormat;
using CustomDataFormatMaster;


namespace CustomDataFormat
{
	public class DataSheet
	{
    }

}
