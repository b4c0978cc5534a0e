/*
 * Declares an assembly-internal attribute that can be placed on types, members, interfaces and
 * delegates. It has warnings disabled and is excluded from code coverage.
 */
#pragma warning disable
namespace AlleLin.RefitInternalGenerated
{
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    [global::System.AttributeUsage(global::System.AttributeTargets.Class
        | global::System.AttributeTargets.Constructor
        | global::System.AttributeTargets.Delegate
        | global::System.AttributeTargets.Enum
        | global::System.AttributeTargets.Event
        | global::System.AttributeTargets.Field
        | global::System.AttributeTargets.Interface 
        | global::System.AttributeTargets.Method 
        | global::System.AttributeTargets.Property
        | global::System.AttributeTargets.Struct)]
    sealed class PreserveAttribute : global::System.Attribute
    {
        /// <summary>
        /// Both flags are public fields, so they are set through named arguments when the attribute
        /// is applied.
        /// </summary>
        public bool AllMembers;
        public bool Conditional;
    }
}
