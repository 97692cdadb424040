// Stand-in for tolua's C# side (LuaInterface.LuaState, LuaFunction, LuaTable). The Lua itself runs
// in real Lua 5.4 through the NuGet package NLua.
using System;
using System.Linq;

namespace LuaInterface
{
    public class LuaException : Exception
    {
        public LuaException(string message, Exception inner) : base(message, inner) { }
    }

    public class LuaState : IDisposable
    {
        readonly NLua.Lua m_Lua = new NLua.Lua();
        readonly NLua.LuaFunction m_Find;

        public LuaState()
        {
            m_Lua.State.Encoding = System.Text.Encoding.UTF8;
            // Walks a dotted name in Lua, so a missing table on the way gives nil instead of an
            // unprotected error.
            m_Find = m_Lua.LoadString(
                "local v = _G for k in string.gmatch(..., '[^.]+') do if type(v) ~= 'table' then return nil end v = v[k] end return v", "GetFunction");
        }

        /// <summary>Adds a folder where DoFile and require look for "name.lua".</summary>
        public void AddSearchPath(string fullPath)
        {
            string dir = fullPath.Replace('\\', '/').TrimEnd('/');
            Guard(() => m_Lua.LoadString("package.path = ... .. '/?.lua;' .. package.path", "AddSearchPath").Call(dir));
        }

        /// <summary>Runs a Lua file found on the search path; the ".lua" suffix is optional.</summary>
        public object[] DoFile(string fileName)
        {
            string name = fileName.EndsWith(".lua") ? fileName.Substring(0, fileName.Length - 4) : fileName;
            return Guard(() => Wrap(m_Lua.LoadString(
                "local path = assert(package.searchpath(..., package.path)) return dofile(path)", "DoFile").Call(name)));
        }

        public object[] DoString(string chunk) { return Guard(() => Wrap(m_Lua.DoString(chunk))); }

        /// <summary>The function at a dotted name such as "LuaObjMgr.Start", or null.</summary>
        public LuaFunction GetFunction(string funcName)
        {
            NLua.LuaFunction f = Guard(() => m_Find.Call(funcName))[0] as NLua.LuaFunction;
            return f == null ? null : new LuaFunction(f);
        }

        public object this[string fullPath] { get { return Wrap(m_Lua[fullPath]); } }

        public void Dispose() { m_Lua.Dispose(); }

        internal static T Guard<T>(Func<T> call)
        {
            try { return call(); }
            catch (NLua.Exceptions.LuaException e) { throw new LuaException(e.Message, e); }
        }

        static void Guard(Action call) { Guard(() => { call(); return 0; }); }

        internal static object Wrap(object value)
        {
            if (value is NLua.LuaFunction f) return new LuaFunction(f);
            if (value is NLua.LuaTable t) return new LuaTable(t);
            return value;
        }

        /// <summary>No results give null, as tolua's calls do.</summary>
        internal static object[] Wrap(object[] values) { return values == null || values.Length == 0 ? null : values.Select(Wrap).ToArray(); }

        internal static object Unwrap(object value)
        {
            if (value is LuaFunction f) return f.m_Function;
            if (value is LuaTable t) return t.m_Table;
            return value;
        }
    }

    public class LuaFunction : IDisposable
    {
        internal readonly NLua.LuaFunction m_Function;

        internal LuaFunction(NLua.LuaFunction function) { m_Function = function; }

        /// <summary>Calls the function; a Lua error surfaces as a LuaException.</summary>
        public object[] Call(params object[] args)
        {
            object[] values = (args ?? new object[] { null }).Select(LuaState.Unwrap).ToArray();
            return LuaState.Guard(() => LuaState.Wrap(m_Function.Call(values)));
        }

        public void Dispose() { }
    }

    public class LuaTable : IDisposable
    {
        internal readonly NLua.LuaTable m_Table;

        internal LuaTable(NLua.LuaTable table) { m_Table = table; }

        /// <summary>The array part, 1 to n, in order.</summary>
        public object[] ToArray()
        {
            return m_Table.Keys.OfType<long>().OrderBy(k => k).TakeWhile((k, i) => k == i + 1)
                .Select(k => LuaState.Wrap(m_Table[k])).ToArray();
        }

        public void Dispose() { }
    }
}
