using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace SoldeVik.IxdaVan.Core
{
	/// <summary>
	/// Function description.
	/// </summary>
	public class FuncTableEntry
	{
		private readonly string[] _answers;
		private IReadOnlyList<string> _argumentNames;

		private readonly string _name;
		private readonly FunctionCreator _creator;
		private readonly ExpressionDataType _returnType;
		private readonly FunctionType _functionType;
		private readonly int _argumentCount;
		private readonly string _descriptionFormat;

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="SoldeVik.IxdaVan.Core.FuncTableEntry"/> class.
		/// </summary>
		/// <param name="name">The name of the function.</param>
		/// <param name="creator">The function creator delegate.</param>
		/// <param name="returnType">The return type of the function.</param>
		/// <param name="argumentCount">The number of arguments for the function.</param>
		/// <param name="description">A descriptive text of the function.</param>
		/// <param name="argumentNames">An array of the argument names.</param>
		/// <param name="functionType">The optional function type. Default: Standard function.</param>
		/// <exception cref="ArgumentNullException">If name or the argument names array is null.</exception>
		/// <exception cref="ArgumentException">If name is empty.</exception>
		/// <exception cref="ArgumentOutOfRangeException">If the argument count is below zero.</exception>
		/// <exception cref="InvalidEnumArgumentException"> If the return type is not a value of <see cref="ExpressionDataType"/>.</exception>
		public FuncTableEntry(string name, FunctionCreator creator, ExpressionDataType returnType, int argumentCount, string description, string[] argumentNames, FunctionType functionType = FunctionType.Function)
		{
			if (name == null) throw new ArgumentNullException("name");
			if(string.IsNullOrWhiteSpace(name)) throw new ArgumentException("Name cannot be empty", "name");
			if (argumentCount < 0) throw new ArgumentOutOfRangeException("argumentCount", argumentCount, "Function cannot have a negative number of arguments");
			if(!Enum.IsDefined(typeof(ExpressionDataType), returnType)) throw new InvalidEnumArgumentException("returnType", (int)returnType, typeof(ExpressionDataType));

			_name = name;
			_creator = creator;
			_returnType = returnType;
			_argumentCount = argumentCount;
			_descriptionFormat = description;
			_functionType = functionType;
			if(argumentNames == null) throw new ArgumentNullException("argumentNames");
			_answers = argumentNames;
		}

		#endregion Constructors

		#region Properties

		/// <summary>
		/// Gets the function name.
		/// </summary>
		/// <value>The name.</value>
		public string Name { get { return _name; } }

		/// <summary>
		/// Gets the function creator delegate.
		/// </summary>
		/// <value>The creator.</value>
		public FunctionCreator Creator { get { return _creator; } }

		/// <summary>
		/// Gets the return type of the function.
		/// </summary>
		/// <value>The type of the return.</value>
		public ExpressionDataType ReturnType { get { return _returnType; } }

		/// <summary>
		/// Gets the type of the function.
		/// </summary>
		/// <value>Type of the function.</value>
		public FunctionType FunctionType { get { return _functionType; } }

		/// <summary>
		/// Gets the function argument count.
		/// </summary>
		/// <value>The argument count.</value>
		public int ArgumentCount { get { return _argumentCount; } }

		/// <summary>
		/// Gets the description text.
		/// </summary>
		/// <value>The description text.</value>
		public string Description { get { return string.Format(DescriptionFormat, _answers); } }

		/// <summary>
		/// Gets the description text format.
		/// </summary>
		/// <value>The description text format.</value>
		public string DescriptionFormat { get { return _descriptionFormat; } }

		/// <summary>
		/// Gets an array containing the names of the arguments.
		/// </summary>
		/// <returns>An array containing the names of the arguments.</returns>
		public IReadOnlyList<string> ArgumentNames { get { return _argumentNames ?? (_argumentNames = new ReadOnlyCollection<string>(_answers)); } }

		#endregion Properties
	}
}
