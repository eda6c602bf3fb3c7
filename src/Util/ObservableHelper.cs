using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace GurLoader.Util
{
    public static class ObservableHelper
    {
        /// <summary>
        /// Change args named after the member the lambda reads; a value type member arrives boxed
        /// in a Convert.
        /// </summary>
        public static PropertyChangedEventArgs CreateArgs<T>(Expression<Func<T, object>> property)
        {
            Expression body = property.Body;
            var conversion = body as UnaryExpression;
            if (conversion != null)
            {
                body = conversion.Operand;
            }
            return new PropertyChangedEventArgs(((MemberExpression)body).Member.Name);
        }
    }
}
