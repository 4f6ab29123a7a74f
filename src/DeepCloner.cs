/*
 * Copies object graphs by reflection, either into a new instance (CreateDeepClone) or into one the
 * caller supplies (DeepCopyTo). Both paths end in DeepCopyTo_Core, which hands the object to the
 * first copier in KnownInstanceCopiers whose CanCopy accepts its runtime type. Value types and
 * strings are assigned, arrays and lists are rebuilt element by element, and other classes are
 * copied member by member through FieldOrProperty, recursing into each writable member. Four flags
 * steer the class copier: properties only, public only, copy constructors allowed, and whether a
 * null non-writable list is skipped or throws. Skipped members accumulate in the static
 * SkippedMembers list, which nothing here clears.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class DeepCloner
{
    /// <summary>
    /// Order matters because the first match wins. SimpleInstanceCopier claims strings before the
    /// class copier can, arrays reach ArrayInstanceCopier before ListInstanceCopier (arrays
    /// implement IList), and ClassInstanceCopier, which accepts any class, comes last.
    /// </summary>
    private static readonly InstanceCopier[] KnownInstanceCopiers = new InstanceCopier[]
    {
        new SimpleInstanceCopier(),
        new ArrayInstanceCopier(),
        new ListInstanceCopier(),
        new ClassInstanceCopier()
    };

    // for QA purposes
    public static List<FieldOrProperty> SkippedMembers = new List<FieldOrProperty>();



    #region // - instance copier -

    /// <summary>
    /// CanCopy tests a runtime type. Copy fills or replaces the target, which is passed by ref so
    /// that an instance built in its place reaches the caller.
    /// </summary>
    private abstract class InstanceCopier
    {
        public abstract bool CanCopy(System.Type objType);
        public abstract void Copy<T>(T source, ref T target,
            bool propertiesOnly, bool publicOnly, bool allowCopyConstructors, bool nonWritableNullListsCanBeSkipped);
    }

    private class ArrayInstanceCopier : InstanceCopier
    {
        public override bool CanCopy(System.Type objType)
        {
            return objType.IsArray;
        }

        public override void Copy<T>(T source, ref T target,
            bool propertiesOnly, bool publicOnly, bool allowCopyConstructors, bool nonWritableNullListsCanBeSkipped)
        {
            System.Array sourceArray = source as System.Array;

            // A target of a different length cannot hold the elements, so a fresh array of the
            // source's element type and length replaces it. A target of matching length is reused.
            if ((target as System.Array).Length != sourceArray.Length)
            {
                target = (T)CreateInstanceOfSameType(source);
            }

            // copy array elements
            for (int i = 0; i < sourceArray.Length; ++i)
            {
                // Each element is cloned on its own, so two slots that point at one object in the
                // source end up with two separate copies. Nested arrays and objects are cloned
                // recursively.
                var arrayElement = DeepCloner.CreateDeepClone(sourceArray.GetValue(i), propertiesOnly, publicOnly, allowCopyConstructors, nonWritableNullListsCanBeSkipped);
                (target as System.Array).SetValue(arrayElement, i);
            }
        }
    }

    private class ListInstanceCopier : InstanceCopier
    {
        public override bool CanCopy(System.Type objType)
        {
            // Accepts any type implementing an interface named IList, as well as a constructed
            // List<T>.
            return objType.IsList() || objType.IsGenericList();
        }

        public override void Copy<T>(T source, ref T target,
            bool propertiesOnly, bool publicOnly, bool allowCopyConstructors, bool nonWritableNullListsCanBeSkipped)
        {
            // The target is emptied before filling, so its earlier items are dropped and its count
            // ends equal to the source's.
            System.Collections.IList sourceColl = source as System.Collections.IList;

            (target as System.Collections.IList).Clear();

            // copy array elements
            foreach (var sourceElement in sourceColl)
            {
                var targetElement = DeepCloner.CreateDeepClone(sourceElement, propertiesOnly, publicOnly, allowCopyConstructors, nonWritableNullListsCanBeSkipped);
                (target as System.Collections.IList).Add(targetElement);
            }
        }
    }

    private class SimpleInstanceCopier : InstanceCopier
    {
        /// <summary>
        /// IsValueType already covers primitives and enums. Strings are included because they are
        /// immutable and can be shared as they are.
        /// </summary>
        public override bool CanCopy(System.Type objType)
        {
            return objType.IsPrimitive ||
                objType.IsEnum ||
                objType.IsValueType ||
                objType == typeof(string);
        }

        /// <summary>
        /// Assigning a struct copies its fields, but any reference-typed field inside it still
        /// points at the same object as the source's.
        /// </summary>
        public override void Copy<T>(T source, ref T target,
            bool propertiesOnly, bool publicOnly, bool allowCopyConstructors, bool nonWritableNullListsCanBeSkipped)
        {
            // copy the value
            target = source;
        }
    }

    private class ClassInstanceCopier : InstanceCopier
    {
        public override bool CanCopy(System.Type objType)
        {
            // In practice this handles reference types left over after strings, arrays and lists
            // were claimed by the earlier copiers.
            return objType.IsClass;
        }

        public override void Copy<T>(T source, ref T target,
            bool propertiesOnly, bool publicOnly, bool allowCopyConstructors, bool nonWritableNullListsCanBeSkipped)
        {
            // target is always a new object of the same type as source
            System.Type objType = source.GetType();

            // Texture2D gets no new instance, so the target shares the source texture.
            if (objType == typeof(Texture2D))
            {
                // Texture2D is shared, not cloned. CreateInstanceOfSameType returns null for it,
                // so a Texture2D member ends up pointing at the source's texture.
                target = source;
                return;
            }

            // clone constructor takes precedence
            if (allowCopyConstructors)
            {
                // When allowed and present, a copy constructor builds the whole target and
                // replaces whatever target was passed in, so no member-by-member copying happens
                // for that type.
                ConstructorInfo copyCtor = GetCopyConstructor(objType);
                if (copyCtor != null)
                {
                    target = (T)copyCtor.Invoke(new object[] { source });
                    return;
                }
            }

            // Only instance members are read, so static fields and properties are never copied.
            BindingFlags flags = BindingFlags.Public | BindingFlags.Instance;
            if (!publicOnly)
            {
                // Adds private, protected and internal members. GetMembers does not return private
                // members declared in base classes.
                flags |= BindingFlags.NonPublic;
            }

            MemberInfo[] members = objType.GetMembers(flags);
            List<FieldOrProperty> fieldsAndProperties = new List<FieldOrProperty>();

            // copy fields
            foreach (MemberInfo member in members)
            {
                // access them only thru FieldInfo or PropertyInfo class
                if (member.MemberType != MemberTypes.Field && member.MemberType != MemberTypes.Property)
                {
                    // Methods, constructors, events and nested types are ignored.
                    continue;
                }

                // With propertiesOnly set, fields keep whatever value the target's own constructor
                // gave them.
                if (member.MemberType == MemberTypes.Field && propertiesOnly)
                {
                    continue;
                }

                // take a FieldOrProperty wrapper
                FieldOrProperty fieldOrProperty = new FieldOrProperty(member, objType);
                fieldsAndProperties.Add(fieldOrProperty);
            }

            // clone all elems
            foreach (FieldOrProperty fieldOrProperty in fieldsAndProperties)
            {
                // The value is read from the source once per member. elemType is the member's
                // declared type, not the runtime type of the value, and it decides the
                // non-writable branch below.
                object sourceElem = fieldOrProperty.GetValue(source);
                System.Type elemType = fieldOrProperty.ValueType;

                // Readonly fields count as non-writable, and so do properties without a public
                // setter, including those whose setter is private or protected.
                if (!fieldOrProperty.IsWritable)
                {
                    // non-writable list field or prop can only be cloned by copying all its items
                    if (elemType.IsArray || elemType.IsList() || elemType.IsGenericList())
                    {
                        System.Collections.IList sourceItems, targetItems;

                        sourceItems = sourceElem as System.Collections.IList;
                        // The target's list is read through the same member, so items go into the
                        // list the target's constructor created.
                        targetItems = fieldOrProperty.GetValue(target) as System.Collections.IList;

                        // check target elem
                        if (targetItems == null)
                        {
                            string message = string.Format(
                                "Cannot clone items of a non-writable array/list field/property '{0}' because this field/property is null at the target object",
                                fieldOrProperty.Name);

                            // With skipping on, the member is recorded and logged, and copying
                            // moves on to the next member. Otherwise the whole clone aborts with
                            // the exception.
                            if (nonWritableNullListsCanBeSkipped)
                            {
                                SkippedMembers.Add(fieldOrProperty);
                                Debug.Log("WARNING: " + message);
                                continue;
                            }
                            else
                            {
                                throw new System.NullReferenceException(message);
                            }
                        }

                        // A 5-item source into a 3-slot array copies the first 3 items. A 2-item
                        // source leaves slots 2 and up as they were.
                        if (targetItems.IsFixedSize)
                        {
                            // A fixed-size target such as an array is filled slot by slot.
                            for (int i = 0; i < sourceItems.Count && i < targetItems.Count; ++i)
                            {
                                // Items are copied by reference, not deep-cloned, so this target
                                // shares its elements with the source.
                                targetItems[i] = sourceItems[i];
                            }
                        }
                        else
                        {
                            // clear target items
                            targetItems.Clear();

                            // copy items
                            foreach (object sourceItem in sourceItems)
                            {
                                // This is the same shallow copy: the target ends with the same
                                // item references as the source, in the same order.
                                targetItems.Add(sourceItem);
                            }
                        }

                        Debug.Log(string.Format("INFO: non-writable array/list property '{0}' was cloned by copying all items from source (i.e. not by re-assignment)", fieldOrProperty.Name));
                    }
                    else
                    {
                        // A non-writable member that is not a list cannot be set, so it keeps the
                        // target's own value and is recorded as skipped.
                        SkippedMembers.Add(fieldOrProperty);
                        Debug.Log(string.Format("WARNING: non-writable non-list field/property '{0}' was not cloned", fieldOrProperty.Name));
                        continue;
                    }
                }
                else
                {
                    // Builds an empty instance of the value's runtime type, then copies into it
                    // recursively, so each nested object gets its own copy before it is assigned.
                    // A null value stays null, and a Texture2D value ends up shared.
                    object targetElem = CreateInstanceOfSameType(sourceElem);
                    DeepCloner.DeepCopyTo_Core(sourceElem, ref targetElem, propertiesOnly, publicOnly, allowCopyConstructors, nonWritableNullListsCanBeSkipped);
                    fieldOrProperty.SetValue(target, targetElem);
                }
            }
        }

        /// <summary>
        /// Only public instance constructors are searched, and the single parameter must be exactly
        /// this type; a parameter of a base type or interface does not count.
        /// </summary>
        private static ConstructorInfo GetCopyConstructor(System.Type type)
        {
            // find copy constructor the hard way..
            ConstructorInfo[] ctors = type.GetConstructors();
            foreach (ConstructorInfo ctor in ctors)
            {
                ParameterInfo[] parameterInfos = ctor.GetParameters();
                if (parameterInfos.Length == 1 && parameterInfos[0].ParameterType == type)
                {
                    return ctor;
                }
            }

            // doesnt exist
            return null;
        }
    }

    #endregion

    /// <summary>
    /// Wraps a FieldInfo or PropertyInfo, so the copier can read, write and test writability of
    /// either kind through one API.
    /// </summary>
    public class FieldOrProperty
    {
        private MemberInfo _fieldOrPropertyInfo;
        private System.Type _objectType;

        public FieldOrProperty(MemberInfo fieldOrProperty, System.Type objectType)
        {
            _fieldOrPropertyInfo = fieldOrProperty;

            // Any other kind of MemberInfo is rejected, so the members below can assume exactly
            // one of FieldInfo and PropertyInfo is non-null.
            if (FieldInfo == null && PropertyInfo == null)
            {
                throw new System.ArgumentOutOfRangeException("fieldOrProperty", "System.Reflection.FieldInfo or System.Reflection.PropertyInfo expected");
            }

            _objectType = objectType;
        }

        public System.Type ObjectType
        {
            get { return _objectType; }
        }

        public string Name
        {
            get { return _fieldOrPropertyInfo.Name; }
        }

        public bool IsField
        {
            get { return _fieldOrPropertyInfo.MemberType == MemberTypes.Field; }
        }

        FieldInfo FieldInfo
        {
            get { return _fieldOrPropertyInfo as FieldInfo; }
        }

        public bool IsProperty
        {
            get { return _fieldOrPropertyInfo.MemberType == MemberTypes.Property; }
        }


        PropertyInfo PropertyInfo
        {
            get { return _fieldOrPropertyInfo as PropertyInfo; }
        }

        public MemberTypes MemberType
        {
            get { return _fieldOrPropertyInfo.MemberType; }
        }

        public bool IsWritable
        {
            get
            {
                // IsSetterPublic is read only in the property branch, so its throw for fields is
                // never reached from here.
                return (IsField ?
                    !FieldInfo.IsInitOnly
                    :
                    (PropertyInfo.CanWrite && IsSetterPublic)
                    );
            }
        }

        bool IsSetterPublic
        {
            get
            {
                if (IsField)
                {
                    throw new System.InvalidOperationException("IsSetterPublic property has no meaning when underlying object is of the FieldInfo type");
                }
                else
                {
                    // GetSetMethod without arguments returns only a public setter, so a private or
                    // protected setter yields null.
                    return PropertyInfo.GetSetMethod() != null;
                }
            }
        }

        public System.Type ValueType
        {
            get { return (IsField ? FieldInfo.FieldType : PropertyInfo.PropertyType); }
        }

        public object GetValue(object obj)
        {
            return IsField ?
                FieldInfo.GetValue(obj)
                :
                PropertyInfo.GetValue(obj, null);
        }

        public void SetValue(object obj, object value)
        {
            if (IsField)
            {
                FieldInfo.SetValue(obj, value);
            }
            else
            {
                PropertyInfo.SetValue(obj, value, null);
            }
        }
    }

    #region // - helpers -

    /// <summary>
    /// This is the single dispatch point for both entry points and for all recursion. A null source
    /// sets the target to default instead of leaving it as it was.
    /// </summary>
    static void DeepCopyTo_Core<T>(T source, ref T target,
        bool propertiesOnly, bool publicOnly, bool allowCopyConstructors, bool nonWritableNullListsCanBeSkipped)
    {
        if (source == null)
        {
            target = default(T);
            return;
        }

        System.Type objType = source.GetType();

        foreach (var copier in KnownInstanceCopiers)
        {
            if (copier.CanCopy(objType))
            {
                copier.Copy(source, ref target,
                    propertiesOnly, publicOnly, allowCopyConstructors, nonWritableNullListsCanBeSkipped);
                return;
            }
        }

        throw new System.ArgumentOutOfRangeException(string.Format(
            "Cannot clone instance of type '{0}' because this type is not supported. Currently the following types are supported: primitive types, enums, value types, classes, and the following IEnumerable descendants: Array descendants, IList descendants, List<T> descendants.",
            objType.FullName));
    }

    static bool IsList(this System.Type type) // whether this type is an IEnumerable descendant
    {
        // Matches by interface name, so arrays, List<T> and any other implementer of the
        // non-generic IList pass.
        return type.GetInterface("IList") != null;
    }

    static bool IsGenericList(this System.Type type) // whether this type is generic List<T> descendant
    {
        // True only for a constructed List<T> itself. A class deriving from List<T> fails here but
        // still passes IsList.
        return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
    }

    static object CreateInstanceOfSameType(object source)
    {
        if (source == null)
        {
            return null;
        }

        // Any type reaching the final Activator call without a parameterless constructor makes it
        // throw MissingMethodException, which only CreateDeepClone catches.
        System.Type srcType = source.GetType();

        // String is a special immutable type
        if (srcType == typeof(string))
        {
            // The empty string is only a placeholder; SimpleInstanceCopier then replaces it with
            // the source string.
            return string.Empty;
        }

        // Array is a special mutable type with a fixed size
        if (srcType.IsArray)
        {
            // A source int[3], for example, yields a new int[3] of zeros, which
            // ArrayInstanceCopier then fills element by element.
            return System.Array.CreateInstance(srcType.GetElementType(), (source as System.Array).Length);
        }

        if (srcType == typeof(Texture2D))
        {
            // Returning null sends a Texture2D to ClassInstanceCopier's Texture2D branch, which
            // assigns the source texture to the target.
            return null;
        }
        // for all other types simply create new ones
        return System.Activator.CreateInstance(srcType);
    }

    #endregion

    #region // - source target pairs -

    /// <summary>
    /// Copies into the caller's target, passed by ref so that an instance a copier builds in its place (a copy
    /// constructor's, an array of another length) reaches the caller. The shorter overloads below default to properties
    /// only, public only, no copy constructors and skipping null non-writable lists.
    /// </summary>
    public static void DeepCopyTo<T>(T source, ref T target,
        bool propertiesOnly, bool publicOnly, bool allowCopyConstructors, bool nonWritableNullListsCanBeSkipped)
        where T : class
    {
        // Only this overload rejects a null target. The shorter overloads and the settings
        // overload pass a null target straight to the copiers.
        if (target == null)
        {
            throw new System.ArgumentNullException("target");
        }

        DeepCopyTo_Core(source, ref target,
            propertiesOnly, publicOnly, allowCopyConstructors, nonWritableNullListsCanBeSkipped);
    }

    public static void DeepCopyTo<T>(T source, ref T target,
        bool propertiesOnly, bool publicOnly, bool allowCopyConstructors)
        where T : class
    {
        DeepCopyTo_Core(source, ref target,
            propertiesOnly, publicOnly, allowCopyConstructors, true);
    }

    public static void DeepCopyTo<T>(T source, ref T target, bool propertiesOnly, bool publicOnly) where T : class
    {
        DeepCopyTo_Core(source, ref target, propertiesOnly, publicOnly, false, true);
    }

    public static void DeepCopyTo<T>(T source, ref T target, bool propertiesOnly) where T : class
    {
        DeepCopyTo_Core(source, ref target, propertiesOnly, true, false, true);
    }

    public static void DeepCopyTo<T>(T source, ref T target) where T : class
    {
        DeepCopyTo_Core(source, ref target, true, true, false, true);
    }

    public static void DeepCopyTo<T>(T source, ref T target, DeepClonerSettings settings) where T : class
    {
        if (settings == null)
        {
            throw new System.ArgumentNullException("settings");
        }

        DeepCopyTo_Core(source, ref target,
            settings.PropertiesOnly, settings.PublicOnly, settings.AllowCopyConstructors, settings.NonWritableNullListsCanBeSkipped);
    }

    #endregion

    #region // - auto create target -

    public static T CreateDeepClone<T>(T source,
        bool propertiesOnly, bool publicOnly, bool allowCopyConstructors, bool nonWritableNullListsCanBeSkipped)
    {
        // A null source yields default(T) without reaching any copier.
        if (source == null)
        {
            return default(T);
        }

        object target = null;
        try
        {
            target = CreateInstanceOfSameType(source); // for null objects this would target null
        }
        catch (System.MissingMethodException)
        {
            // Without a parameterless constructor the copy constructor has to build the target.
            if (!allowCopyConstructors)
            {
                // When copy constructors are disallowed, the MissingMethodException reaches the
                // caller unchanged.
                throw;
            }
        }

        // Copying through an object-typed target lets a copier swap in a new instance, such as an
        // array of another length or a copy-constructed object, before the cast back to T.
        DeepCopyTo_Core<object>(source, ref target, propertiesOnly, publicOnly, allowCopyConstructors, nonWritableNullListsCanBeSkipped);
        return (T)target;
    }

    public static T CreateDeepClone<T>(T source,
        bool propertiesOnly, bool publicOnly, bool allowCopyConstructors)
    {
        // The omitted last flag defaults to skipping null non-writable lists.
        return CreateDeepClone(source, propertiesOnly, publicOnly, allowCopyConstructors, true);
    }

    public static T CreateDeepClone<T>(T source,
        bool propertiesOnly, bool publicOnly)
    {
        return CreateDeepClone(source,
            propertiesOnly, publicOnly, false, true);
    }

    public static T CreateDeepClone<T>(T source,
        bool propertiesOnly)
    {
        return CreateDeepClone(source,
            propertiesOnly, true, false, true);
    }

    public static T CreateDeepClone<T>(T source)
    {
        // Defaults to properties only, public only, no copy constructors, and skipping null
        // non-writable lists.
        return CreateDeepClone(source,
            true, true, false, true);
    }

    public static T CreateDeepClone<T>(T source, DeepClonerSettings settings)
    {
        if (settings == null)
        {
            throw new System.ArgumentNullException("settings");
        }

        return CreateDeepClone(source,
            settings.PropertiesOnly, settings.PublicOnly, settings.AllowCopyConstructors, settings.NonWritableNullListsCanBeSkipped);
    }

    #endregion
}
