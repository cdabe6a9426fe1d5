using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

/// <summary>
/// A tuning value tested by the A/B service: its default until the service delivers a value under its name.
/// Every variable made is known by name, so a delivery reaches all of them.
/// </summary>
public abstract class ABVariable
{
	private static readonly List<ABVariable> s_variables = new List<ABVariable>();

	public string Name { get; private set; }

	protected ABVariable(string name)
	{
		Name = name;
		s_variables.Add(this);
	}

	/// <summary>
	/// Sets every variable whose name the values hold; the others keep what they have.
	/// </summary>
	public static void deliver_values(IDictionary<string, object> values)
	{
		foreach (ABVariable variable in s_variables)
		{
			object value;
			if (values.TryGetValue(variable.Name, out value))
			{
				variable.deliver_value(value);
			}
		}
	}

	protected abstract void deliver_value(object value);
}

/// <summary>
/// An A/B variable of one type.
/// </summary>
public abstract class ABVariable<T> : ABVariable
{
	public T DefaultValue { get; private set; }
	public T Value { get; private set; }

	protected ABVariable(string name, T default_value) : base(name)
	{
		DefaultValue = default_value;
		Value = default_value;
	}

	/// <summary>
	/// Takes the delivered value when it converts to T; keeps the current one otherwise.
	/// </summary>
	protected override void deliver_value(object value)
	{
		try
		{
			Value = convert(value);
		}
		catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException)
		{
		}
	}

	protected abstract T convert(object value);
}

/// <summary>
/// An A/B number variable: a delivered value is kept within the optional bounds.
/// </summary>
public abstract class ABVariableNumber<T> : ABVariable<T> where T : struct, IComparable<T>
{
	private readonly T? m_min_value;
	private readonly T? m_max_value;

	protected ABVariableNumber(string name, T default_value, T? min_value, T? max_value) : base(name, default_value)
	{
		m_min_value = min_value;
		m_max_value = max_value;
	}

	protected override T convert(object value)
	{
		T result = to_number(value);
		if (m_min_value.HasValue && result.CompareTo(m_min_value.Value) < 0)
		{
			result = m_min_value.Value;
		}
		if (m_max_value.HasValue && result.CompareTo(m_max_value.Value) > 0)
		{
			result = m_max_value.Value;
		}
		return result;
	}

	protected abstract T to_number(object value);
}

public class ABVariableInt : ABVariableNumber<int>
{
	public ABVariableInt(string name, int default_value, int? min_value = null, int? max_value = null) : base(name, default_value, min_value, max_value)
	{
	}

	protected override int to_number(object value)
	{
		return Convert.ToInt32(value, CultureInfo.InvariantCulture);
	}
}

public class ABVariableFloat : ABVariableNumber<float>
{
	public ABVariableFloat(string name, float default_value, float? min_value = null, float? max_value = null) : base(name, default_value, min_value, max_value)
	{
	}

	protected override float to_number(object value)
	{
		return Convert.ToSingle(value, CultureInfo.InvariantCulture);
	}
}

public class ABVariableBool : ABVariable<bool>
{
	public ABVariableBool(string name, bool default_value) : base(name, default_value)
	{
	}

	protected override bool convert(object value)
	{
		return Convert.ToBoolean(value, CultureInfo.InvariantCulture);
	}
}

public class ABVariableString : ABVariable<string>
{
	public ABVariableString(string name, string default_value) : base(name, default_value)
	{
	}

	protected override string convert(object value)
	{
		return Convert.ToString(value, CultureInfo.InvariantCulture);
	}
}

public class ABVariableArrayString : ABVariable<string[]>
{
	public ABVariableArrayString(string name, string[] default_value) : base(name, default_value)
	{
	}

	protected override string[] convert(object value)
	{
		if (value is string || !(value is IEnumerable))
		{
			throw new InvalidCastException("Not a list of strings: " + value);
		}
		return ((IEnumerable)value).Cast<object>().Select(item => Convert.ToString(item, CultureInfo.InvariantCulture)).ToArray();
	}
}
