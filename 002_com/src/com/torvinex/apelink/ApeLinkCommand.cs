using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace com.torvinex.apelink
{
    /// <summary>
    /// A test-automation command with a typed input and result. Run fills a new input from the
    /// string parameters by public field name (a field with no parameter keeps its default) and
    /// hands Execute's result on.
    /// </summary>
    public abstract class ApeLinkCommand<TIn, TOut> : IApeLinkCommand where TIn : new()
    {
        public abstract string GetID();

        protected abstract void Execute(TIn input, Action<TOut> onResponse);

        public void Run(IDictionary<string, string> parameters, Action<object> onResponse)
        {
            TIn input = new TIn();
            foreach (FieldInfo field in Fields())
            {
                string value;
                if (parameters != null && parameters.TryGetValue(field.Name, out value))
                {
                    field.SetValue(input, field.FieldType.IsEnum ? Enum.Parse(field.FieldType, value, true) : Convert.ChangeType(value, field.FieldType, CultureInfo.InvariantCulture));
                }
            }
            Execute(input, result => onResponse(result));
        }

        public IEnumerable<ApeLinkCommandParameter> GetParameters()
        {
            return Fields().Select(f => new ApeLinkCommandParameter { Name = f.Name, Type = f.FieldType.Name });
        }

        public ApeLinkCommandDescriptor GetDescriptor()
        {
            return new ApeLinkCommandDescriptor();
        }

        private static FieldInfo[] Fields()
        {
            return typeof(TIn).GetFields(BindingFlags.Public | BindingFlags.Instance);
        }
    }

    /// <summary>
    /// One input of a command: its name and type.
    /// </summary>
    [Serializable]
    public struct ApeLinkCommandParameter
    {
        public string Name;
        public string Type;
    }

    /// <summary>
    /// A view that a module shows in the test tool; no module of the game has one.
    /// </summary>
    [Serializable]
    public struct ApeLinkViewDescriptor
    {
    }
}
