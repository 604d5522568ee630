/*
 * Two small record types pair a function name, or a variable name and value, with an integer
 * depth.
 */
namespace OsaSimulator.UI
{
	internal class CallRecord
	{
		private string funcName;
		private int depth;
		public string FunctionName { get { return funcName; } }
		public int Depth { get { return depth; } }
		public CallRecord(string name, int d)
		{
			funcName = name;
			depth = d;
		}
	}

	internal class VarRecord
	{
		private string name;
		private string val;
		private int depth;
		public VarRecord(string nam, string v, int deep)
		{
			name = nam; val = v; depth = deep;
		}
		public string Name{ get{ return name; } }
		/// <summary>
		/// Value is the only settable property, so a variable's value can change after
		/// construction.
		/// </summary>
		public string Value{ get{ return val; } set { val = value; } }
		public int Depth{ get{ return depth; } }
		public override string ToString()
		{
			// Example: depth 2, name "x", value "5" gives "[2] x: {5}".
			return "[" + depth + "] " + name + ": {" + val + "}";
		}
	}
}
