/*
 * Finds classes by name among the assemblies already loaded and works on them through reflection:
 * creating them, reading and writing properties, reading property attributes, calling methods and
 * attaching events. Every lookup by name goes through GetType, GetProperty or GetMethod, and each
 * of these throws an exception naming the missing item instead of returning null. Text values are
 * converted with the type's TypeDescriptor converter in the invariant culture, so the user's
 * regional settings don't change how text is parsed.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace nsCommon
{
   /// <summary>
   /// Reflection helper: reads and sets properties, runs methods and creates objects of classes named by
   /// library path and class name. The program is one assembly, so the class name decides: the type is
   /// looked up among the loaded assemblies.
   /// </summary>
   public static class DynamicObject
   {
      /// <summary>
      /// Non-public members are included, so private and protected properties and methods can be
      /// reached; FlattenHierarchy only affects static members, so it matters only for the static
      /// set below.
      /// </summary>
      private const BindingFlags _instanceMembers = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
      private const BindingFlags _staticMembers = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;

      public static Type GetType(string dllPath, string className)
      {
         // dllPath loads nothing and appears only in the error text. className must be the full
         // name with its namespace, as Assembly.GetType expects; if several loaded assemblies
         // define it, the first in GetAssemblies order wins.
         Type type = AppDomain.CurrentDomain.GetAssemblies().Select(assembly => assembly.GetType(className)).FirstOrDefault(t => t != null);
         if (type == null) throw new Exception("Trieda " + className + " (" + dllPath + ") nebola nájdená");
         return type;
      }

      public static Type GetType(ObjectType objectType)
      {
         return GetType(objectType.DllPath + objectType.DllName, objectType.ClassName);
      }

      public static T Create<T>(string dllPath, string className)
      {
         return (T)Activator.CreateInstance(GetType(dllPath, className));
      }

      public static T Create<T>(ObjectType objectType)
      {
         return (T)Activator.CreateInstance(GetType(objectType));
      }

      private static PropertyInfo GetProperty(Type type, string propertyName, BindingFlags flags)
      {
         // The most derived declaration wins where a property is hidden with "new".
         for (Type t = type; t != null; t = t.BaseType)
         {
            // DeclaredOnly limits each step to the members declared on t itself; without it, a
            // property hidden with new would be found twice and Type.GetProperty would throw
            // AmbiguousMatchException.
            PropertyInfo property = t.GetProperty(propertyName, flags | BindingFlags.DeclaredOnly);
            if (property != null) return property;
         }
         throw new Exception("Vlastnosť " + propertyName + " triedy " + type.FullName + " nebola nájdená");
      }

      public static object GetPropertyValue(object obj, string propertyName)
      {
         return GetProperty(obj.GetType(), propertyName, _instanceMembers).GetValue(obj, null);
      }

      public static T GetPropertyValue<T>(object obj, string propertyName)
      {
         return (T)GetPropertyValue(obj, propertyName);
      }

      public static void SetPropertyValue(object obj, string propertyName, object value)
      {
         GetProperty(obj.GetType(), propertyName, _instanceMembers).SetValue(obj, value, null);
      }

      public static void SetPropertyValueFromString(object obj, string propertyName, string value)
      {
         PropertyInfo property = GetProperty(obj.GetType(), propertyName, _instanceMembers);
         // The text is first converted to the property's declared type: for example, "12" for an
         // int? property gives 12 and "" gives null.
         property.SetValue(obj, ConvertToValueOfType(value, property.PropertyType), null);
      }

      public static object GetStaticPropertyValue(string dllPath, string className, string propertyName)
      {
         return GetProperty(GetType(dllPath, className), propertyName, _staticMembers).GetValue(null, null);
      }

      public static T GetStaticPropertyValue<T>(string dllPath, string className, string propertyName)
      {
         return (T)GetStaticPropertyValue(dllPath, className, propertyName);
      }

      public static object GetStaticPropertyValue(ObjectType objectType, string propertyName)
      {
         return GetProperty(GetType(objectType), propertyName, _staticMembers).GetValue(null, null);
      }

      public static object GetPropertyDefaultValue(object obj, string propertyName)
      {
         DefaultValueAttribute attribute = GetPropertyCustomAttribute<DefaultValueAttribute>(obj, propertyName);
         if (attribute == null) throw new Exception("Vlastnosť " + propertyName + " nemá určenú predvolenú hodnotu");
         return attribute.Value;
      }

      public static T GetPropertyDefaultValue<T>(object obj, string propertyName)
      {
         return (T)GetPropertyDefaultValue(obj, propertyName);
      }

      public static TAttribute GetPropertyCustomAttribute<TAttribute>(object obj, string propertyName) where TAttribute : Attribute
      {
         // inherit: true also searches the overridden declarations of the property in base
         // classes; Attribute.GetCustomAttribute returns null when there is no such attribute,
         // which the check in GetPropertyDefaultValue relies on, and throws
         // AmbiguousMatchException when there is more than one.
         return (TAttribute)Attribute.GetCustomAttribute(GetProperty(obj.GetType(), propertyName, _instanceMembers), typeof(TAttribute), true);
      }

      private static MethodInfo GetMethod(Type type, string methodName, BindingFlags flags, object[] parameters)
      {
         // A candidate needs the same name and the same number of arguments, and every argument
         // must fit its parameter. null fits only reference types; Nullable<T> is a value type, so
         // null doesn't fit it. Any other value must already be an instance of the parameter type,
         // because nothing is widened. For example, the arguments (5, null) match M(int, string)
         // but not M(long, string).
         MethodInfo method = type.GetMethods(flags).Where(m => m.Name == methodName && m.GetParameters().Length == parameters.Length)
                                 .FirstOrDefault(m => m.GetParameters().Zip(parameters, (p, v) => v == null ? !p.ParameterType.IsValueType : p.ParameterType.IsInstanceOfType(v)).All(fits => fits));
         if (method == null) throw new Exception("Metóda " + methodName + " triedy " + type.FullName + " nebola nájdená");
         return method;
      }

      public static object ExecuteMethod(object obj, string methodName, params object[] parameters)
      {
         return GetMethod(obj.GetType(), methodName, _instanceMembers, parameters).Invoke(obj, parameters);
      }

      public static object ExecuteStaticMethod(string dllPath, string className, string methodName, object[] parameters)
      {
         return GetMethod(GetType(dllPath, className), methodName, _staticMembers, parameters).Invoke(null, parameters);
      }

      /// <summary>
      /// Attaches an action to the named event of the object, whatever the event's delegate type.
      /// </summary>
      public static void AddEventHandler(object obj, string eventName, Action action)
      {
         EventInfo eventInfo = obj.GetType().GetEvent(eventName);
         if (eventInfo == null) throw new Exception("Udalosť " + eventName + " triedy " + obj.GetType().FullName + " nebola nájdená");
         // The lambda takes the same parameters as the event delegate's Invoke method, so it
         // compiles to exactly that delegate type, and it ignores their values. For EventHandler
         // it becomes (sender, e) => action().
         ParameterExpression[] parameters = eventInfo.EventHandlerType.GetMethod("Invoke").GetParameters().Select(p => Expression.Parameter(p.ParameterType, p.Name)).ToArray();
         Delegate handler = Expression.Lambda(eventInfo.EventHandlerType, Expression.Invoke(Expression.Constant(action)), parameters).Compile();
         eventInfo.AddEventHandler(obj, handler);
      }

      public static string ConvertToString(object value)
      {
         if (value == null) return null;
         // The invariant culture gives the same text under any regional settings, so 1.5 always
         // becomes "1.5"; null stays null.
         return TypeDescriptor.GetConverter(value.GetType()).ConvertToInvariantString(value);
      }

      public static object ConvertToValueOfType(string value, Type type)
      {
         if (type == typeof(string)) return value;
         Type valueType = Nullable.GetUnderlyingType(type) ?? type;
         // Empty text gives the default for a non-nullable value type (0 for int, false for bool).
         // For a Nullable type such as int?, and for a reference type, it gives null. Nullable
         // types are otherwise converted as their underlying type.
         if (string.IsNullOrEmpty(value)) return valueType == type && type.IsValueType ? Activator.CreateInstance(type) : null;
         return TypeDescriptor.GetConverter(valueType).ConvertFromInvariantString(value);
      }

      public static object CastTo(object value, ObjectType objectType)
      {
         Type type = GetType(objectType);
         if (value == null || type.IsInstanceOfType(value)) return value;
         if (value is string) return ConvertToValueOfType((string)value, type);
         // Enum.ToObject takes the enum's integral value, so 2 becomes the member whose value is
         // 2.
         if (type.IsEnum) return Enum.ToObject(type, value);
         // Convert.ChangeType needs an IConvertible value and rounds rather than truncates, so a
         // double 2.6 becomes the int 3.
         return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
      }
   }
}
