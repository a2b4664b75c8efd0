/*
 * Turns a parameterless constructor into a compiled ObjectActivator delegate by building an
 * expression tree for the constructor call and compiling it once.
 */
using System.Linq.Expressions;
using System.Reflection;

namespace NUtility.Shared
{
    public static class Extensions
    {
        /// <summary>
        /// Expression.New without arguments throws if the constructor takes parameters. Compiling
        /// is costly, so callers should keep the returned delegate rather than call this for every
        /// instance.
        /// </summary>
        public static ObjectActivator<T> GetActivator<T>(this ConstructorInfo ctor)
        {
            NewExpression newExp = Expression.New(ctor);
            LambdaExpression lambda = Expression.Lambda(typeof(ObjectActivator<T>), newExp);
            return (ObjectActivator<T>)lambda.Compile();
        }
    }

    public delegate T ObjectActivator<out T>();
}
