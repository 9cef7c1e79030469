namespace System.Reflection.Emit.PTC.Mathcad.Mpl
{
  public static class LoggerAssistant
  {
    public static string GetFullName(MemberInfo member)
    {
      // A member with no declaring type gives empty assembly and type parts, for example ":.Name".
      Type? dType = member.DeclaringType;
      string? assembly = dType?.Assembly.GetName().Name;
      string? fullName = dType?.FullName;
      return $"{assembly}:{fullName}.{member.Name}";
    }

    /// <summary>
    /// For example: "System.Double My.Ns.Calc.Add&lt;Int32&gt;(Double a,Double b)". Generic
    /// arguments and parameter types use short names, and the return type uses its full name.
    /// </summary>
    public static string GetFullMethodName(MethodInfo method)
    {
      // Ця функція побудує повний  підпис методу в статичному виді, наприклад в вигляді:
      // string MyNamespace.MyClass.ContructorMethodName(int param1, bool param2, double param3)
      string methodName = method.Name;

      // Якщо метод є generic, додаємо інформацію про довільність (T, U тощо)
      if (method.IsGenericMethod)
      {
        Type[] genericArguments = method.GetGenericArguments();
        // Open generic methods show parameter names such as "T".
        methodName += "<" + string.Join(",", Array.ConvertAll(genericArguments, t => t.Name)) + ">";
      }

      // Отримуємо тип, що повертається
      string? returnType = method.ReturnType.FullName;

      // Отримуємо список параметрів (назви та типи)
      var parameters = method.GetParameters();
      string paramList = string.Join(",", Array.ConvertAll(parameters, p => p.ParameterType.Name + " " + p.Name));

      // Повертаємо повний підпис методу
      return $"{returnType} {method.DeclaringType?.FullName}.{methodName}({paramList})";
    }

    public static string GetFullConstructorName(ConstructorInfo ctor)
    {
      // Отримуємо список параметрів (назви та типи)
      var parameters = ctor.GetParameters();
      string paramList = string.Join(",", Array.ConvertAll(parameters, p => p.ParameterType.Name + " " + p.Name));

      // Повертаємо повний підпис конструктора
      return $"{ctor.DeclaringType?.FullName}.ctor({paramList})";
    }
    public static string GetFullFieldName(FieldInfo field)
            // Ця функція побудує повний  поле методу в статичному виді, наприклад в вигляді:
            // string MyNamespace.MyClass.FieldName
        => $"{field.DeclaringType?.FullName}.{field.Name} : {field.FieldType.Name}";

    /// <summary>
    /// The method and constructor branches repeat the type name, since the helpers add it again,
    /// e.g. "[Asm]My.Ns.Calc.System.Double My.Ns.Calc.Add(...)".
    /// </summary>
    public static string GetFullNameWithAssembly(MemberInfo member)
    {
      // Отримуємо назву збірки (DLL або EXE)
      string? assemblyName = member.DeclaringType?.Assembly?.GetName().Name;

      // Формуємо рядок:
      // [Збірка]Клас.Метод(Типи параметрів)
      string? fullName = member.DeclaringType?.FullName;
      if (member is MethodInfo method)
        return $"[{assemblyName}]{fullName}.{GetFullMethodName(method)}";
      else if (member is ConstructorInfo ctor)
        return $"[{assemblyName}]{fullName}.{GetFullConstructorName(ctor)}";
      else if (member is FieldInfo field)
        return $"[{assemblyName}]{fullName}.{field.Name}";
      else
        return $"[{assemblyName}]{fullName}.{member.Name}.{member.MemberType}";
    }
  }
}
