namespace MsgPack
{
    #region -- using --

    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Reflection;

    #endregion -- using --

    /// <summary>
    ///		Stores reflection cache for target type.
    /// </summary>
    public class ReflectionCacheEntry
    {
        /// <summary>
        /// Bit flags to get and set public and non public instance fields.
        /// </summary>
        private const BindingFlags FieldBindingFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetField | BindingFlags.SetField;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReflectionCacheEntry"/> class.
        /// </summary>
        /// <param name="t">The type of cache target.</param>
        public ReflectionCacheEntry( Type t )
        {
            // Covers public and non-public instance fields declared on this type; static fields
            // are excluded.
            var fields = t.GetFields( FieldBindingFlags );

            var fieldMap = new Dictionary<string, FieldInfo>( fields.Length );

            for ( var i = 0; i < fields.Length; ++i )
            {
                var field = fields[ i ];
                var name = field.Name;
                // A field named like "<X>k__BackingField" is stored under "X", so an auto-property
                // maps by its property name.
                if ( name[ 0 ] == '<' )
                {
                    // Compiler generated backing field of a property
                    var closeBracketIndex = name.IndexOf( '>' );
                    // Requires at least one character between the brackets; "<>" or a name with no
                    // '>' is kept whole.
                    if ( closeBracketIndex > 1 )
                    {
                        // maybe valid member.
                        name = name.Substring( 1, closeBracketIndex - 1 );
                    }
                }

                // Indexer assignment: if a backing field and a real field reduce to the same name,
                // the later one in GetFields order replaces the earlier.
                fieldMap[ name ] = field;
            }

            FieldMap = fieldMap;
        }

        /// <summary>
        /// Gets members.
        /// </summary>
        /// <value>Members.</value>
        public IDictionary<string, FieldInfo> FieldMap
        {
            get;
            private set;
        }
    }
}
