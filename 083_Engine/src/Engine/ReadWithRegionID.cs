using alnerex;

namespace Engine
{
    partial class ReadWithRegionID
    {
        /// <summary>
        /// Reads the expression text args[0]; when a region id args[1] is given, it is bound into
        /// every tag read, so the tags tell which region they came from.
        /// </summary>
        public override object Invoke(object[] args)
        {
            string s = (string)args[0];
            Engine.TagFunction tf = null;
            if (args.Length > 1 && args[1] is int)
                tf = new Engine.TagFunction(new TagEncoder((int)args[1]).encode);
            return m_interpreter.read(s, tf);
        }
    }
}
