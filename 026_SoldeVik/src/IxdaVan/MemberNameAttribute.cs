using System;

namespace IxdaVan
{
    /// <summary>
    /// Configures the Property or Field to be deserialized from a different name.
    /// eg [EnumMember(Value="new-name")], [DataMember(Name="new-name"), C1.Xaml.JsonProperty("new-name")]. 
    /// </summary>
    /// <remarks>http://msdn.microsoft.com/en-us/library/ee958681.aspx</remarks>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
    internal sealed class MemberNameAttribute : Attribute {
        // set the name override for aJSON deserialization

        /// <summary>
        /// Initializes a new instance of the <see cref="MemberNameAttribute"/> class.
        /// </summary>
        /// <param name="aName">Name.</param>
        public MemberNameAttribute(string aName) { Name = aName; }
        /// <summary>
        /// Set once by the constructor; one name per member, not inherited by overriding members.
        /// </summary>
        public string Name { get; private set; }
    }
}
