using System;
using System.Xml.Serialization;
using Intel.Utilities;
using Intel.PerfTune.Public;

namespace Intel.PerfTune.Profile
{
//  Strings which are used for serialization of the profile
//  Required so that no one accidentally changes a profile serialization tag without changing it everywhere.
internal class ProfileStrings
{
	/// <summary>
	/// Changing any value here changes the tag names in saved profiles, so files written earlier
	/// will no longer match.
	/// </summary>
	public const string Add						= "Add";
	public const string Class					= "Class";
	public const string CpuData					= "CpuData";
	public const string Entry					= "Entry";
	public const string GenericType				= "GenericType";
	public const string Index					= "Index";
	public const string Insert					= "Insert";
	public const string Key						= "Key";
	public const string MotherboardData			= "MotherboardData";
	public const string Name					= "Name";
	public const string PlatformData			= "PlatformData";
	public const string SystemInfo				= "SystemInfo";
	public const string Value					= "Value";
	public const string MemoryData				= "MemoryData";
}
}
