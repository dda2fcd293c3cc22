/*
 * A ScriptableObject asset type holding two strings, KeyAliasPass and KeystorePass, as plain
 * serialized fields.
 */
using UnityEngine;

public class AndroidKeyPasswords : ScriptableObject
{
	public string KeyAliasPass;
	public string KeystorePass;
}
