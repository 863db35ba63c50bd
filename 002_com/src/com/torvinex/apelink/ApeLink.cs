/*
 * Interfaces for a command host. Modules are registered with an IApeLink, and each module supplies
 * views and registers commands. A command has an ID, declared parameters and a descriptor, and it
 * runs on string parameters.
 */
using System;
using System.Collections.Generic;

namespace com.torvinex.apelink
{
    [Serializable]
    public struct ApeLinkCommandDescriptor
    {
        public bool RawOutput;
    }

    public interface IApeLink
    {
        void RegisterModule(IApeLinkModule module);
        IEnumerable<ApeLinkViewDescriptor> GetViews();
    }

    public interface IApeLinkCommand
    {
        string GetID();
        void Run(IDictionary<string, string> parameters, Action<object> onResponse);
        IEnumerable<ApeLinkCommandParameter> GetParameters();
        ApeLinkCommandDescriptor GetDescriptor();
    }

    public interface IApeLinkModule
    {
        /// <summary>
        /// The module hands each of its commands to the given callback rather than returning them.
        /// </summary>
        void Load(Action<IApeLinkCommand> registerCommand);
        IEnumerable<ApeLinkViewDescriptor> GetViews();
    }
}
