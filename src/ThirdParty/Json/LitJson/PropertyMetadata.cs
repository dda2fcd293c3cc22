#region Header
/**
 * PropertyMetadata.cs
 *   Stores information about a JSON property
 **/
#endregion



using System;
using System.Reflection;



namespace ThirdParty.Json.LitJson
{
    internal struct PropertyMetadata
    {
        public MemberInfo Info;
        public bool       IsField;
        public Type       Type;
    }
}
