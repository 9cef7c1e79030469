/*
 * Wraps an automation matrix proxy behind the core interface. It forwards shape, uniformity and
 * XML, wraps each fetched element in a ValueProxyWrapper, and exposes plain data through a
 * MatrixValueDataAccessorWrapper.
 */
using System;
using System.Xml;
using Mathcad.Automation;
using Valbeza.Calculation.Core;



namespace Valbeza.Calculation
{
  class MatrixValueProxyWrapper : IMatrixValueProxyWrapper
  {
    IMatrixValueProxy Proxy { get; set; }

    public MatrixValueProxyWrapper(IMatrixValueProxy proxy)
    {
      Proxy = proxy;
    }

    public bool IsUniform
    {
      get { return Proxy.IsUniform; }
    }

    public uint Rows
    {
      get { return Proxy.Rows; }
    }

    public uint Cols
    {
      get { return Proxy.Cols; }
    }

    public string Xml
    {
      get { return Proxy.Xml; }
    }

    /// <summary>
    /// A new wrapper is created on every call, so two calls for the same cell return distinct
    /// wrapper objects.
    /// </summary>
    public IValueProxyWrapper Get(uint rowIndex, uint columnIndex)
    {
      IValueProxy valueProxy = Proxy.Get(rowIndex, columnIndex);
      return new ValueProxyWrapper(valueProxy);
    }

    public void WriteXml(XmlWriter writer)
    {
      Proxy.WriteXml(writer);
    }

    /// <summary>
    /// Shared by all instances, so every plain-data extraction uses an ImaginaryThreshold of NaN.
    /// </summary>
    static readonly PlainDataConversionOptions _conversionOptions = new PlainDataConversionOptions
    {
      ImaginaryThreshold = Double.NaN 
    };

    public IMatrixValueDataAccessorWrapper GetPlainData()
    {
      var accessor = Proxy.GetPlainData(_conversionOptions);
      return new MatrixValueDataAccessorWrapper(accessor);
    }
  }
}
