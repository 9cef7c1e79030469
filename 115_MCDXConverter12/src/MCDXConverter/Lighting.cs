namespace MCDXConverter
{
  using System.Collections.Generic;
  using System.Runtime.InteropServices;
  using Valbeza.PersistentDataObjects;

  /// <summary>
  /// One 3D plot light; the stored index is one higher than the index passed in.
  /// </summary>
  [Guid("A3E7B50B-CC49-43E8-9590-414A66449AE2")]
  [ComVisible(false)]
  public class Plot3DLight : IPlot3DLight, IMathcad14Plot3DLight
  {
    public Plot3DLight(short lightIndex)
    {
      // Example: index 0 is stored as 1; an input of short.MaxValue wraps to a negative value.
      LightIndex = (short)(lightIndex + 1);
    }

    /// <summary>
    /// Gets the index of the light.
    /// </summary>
    /// <value>The index of the light.</value>
    public short LightIndex { get; private set; }

    /// <summary>
    /// Sets whether to enable light.
    /// </summary>
    /// <param name="enableLight">The enable light flag.</param>
    public void SetEnableLight([MarshalAs(UnmanagedType.VariantBool)] bool enableLight)
    {
      EnableLight = enableLight;
    }

    /// <summary>
    /// Gets the flag of whether to enable light.
    /// </summary>
    /// <value>The enable light flag.</value>
    public bool EnableLight { get; private set; }

    /// <summary>
    /// Sets the color of the diffuse.
    /// </summary>
    /// <param name="red">The red.</param>
    /// <param name="green">The green.</param>
    /// <param name="blue">The blue.</param>
    /// <param name="alpha">The alpha.</param>
    public void SetDiffuseColor(byte red, byte green, byte blue, byte alpha)
    {
      DiffuseColor = new Mathcad14RgbaColor(red, green, blue, alpha);
    }

    /// <summary>
    /// Gets the color of the diffuse.
    /// </summary>
    /// <value>The color of the diffuse.</value>
    public Mathcad14RgbaColor DiffuseColor { get; private set; }

    /// <summary>
    /// Sets the color of the specular.
    /// </summary>
    /// <param name="red">The red.</param>
    /// <param name="green">The green.</param>
    /// <param name="blue">The blue.</param>
    /// <param name="alpha">The alpha.</param>
    public void SetSpecularColor(byte red, byte green, byte blue, byte alpha)
    {
      SpecularColor = new Mathcad14RgbaColor(red, green, blue, alpha);
    }

    /// <summary>
    /// Gets the color of the specular.
    /// </summary>
    /// <value>The color of the specular.</value>
    public Mathcad14RgbaColor SpecularColor { get; private set; }

    /// <summary>
    /// Sets the direction X.
    /// </summary>
    /// <param name="value">The value.</param>
    public void SetDirectionX(float value)
    {
      DirectionX = value;
    }

    /// <summary>
    /// Gets the direction X.
    /// </summary>
    /// <value>The direction X.</value>
    public float DirectionX { get; private set; }

    /// <summary>
    /// Sets the direction Y.
    /// </summary>
    /// <param name="value">The value.</param>
    public void SetDirectionY(float value)
    {
      DirectionY = value;
    }

    /// <summary>
    /// Gets the direction Y.
    /// </summary>
    /// <value>The direction Y.</value>
    public float DirectionY { get; private set; }

    /// <summary>
    /// Sets the direction Z.
    /// </summary>
    /// <param name="value">The value.</param>
    public void SetDirectionZ(float value)
    {
      DirectionZ = value;
    }

    /// <summary>
    /// Gets the direction Z.
    /// </summary>
    /// <value>The direction Z.</value>
    public float DirectionZ { get; private set; }

    /// <summary>
    /// Sets the infinite source.
    /// </summary>
    /// <param name="value">The value.</param>
    public void SetInfiniteSource(float value)
    {
      // Only exactly 1.0 means not infinite; any other value, 0 included, counts as an infinite
      // source.
      InfiniteSource = value != 1;
    }

    /// <summary>
    /// Gets a value indicating whether the light is an infinite source.
    /// </summary>
    /// <value>The infinite source.</value>
    public bool InfiniteSource { get; private set; }
  }

  /// <summary>
  /// This object defines lighting information which is corresponding to Mathcad 14
  /// new lighting library.
  /// </summary>
  [Guid("A87A2F1F-DA09-488C-8D8C-66CB59C3F81C")]
  [ComVisible(false)]
  public class Plot3DLighting : IPlot3DLighting, IMathcad14Plot3DLighting
  {
    /// <summary>
    /// Initializes a new instance of the Plot3DLighting class.
    /// </summary>
    public Plot3DLighting()
    {
      // Capacity 8 is only an initial size; more lights can be added.
      LightModels = new List<IMathcad14Plot3DLight>(8);
    }

    /// <summary>
    /// Creates the 3D Plot light.
    /// </summary>
    /// <returns>The newly created 3D Plot Light object.</returns>
    public IPlot3DLight CreatePlot3DLight(short lightIndex)
    {
      IMathcad14Plot3DLight pLight = new Plot3DLight(lightIndex);
      // Duplicate indexes are not rejected, and lights are kept in creation order.
      LightModels.Add(pLight);
      return pLight as IPlot3DLight;
    }

    /// <summary>
    /// Gets the light models.
    /// </summary>
    /// <value>The light models.</value>
    public IList<IMathcad14Plot3DLight> LightModels { get; private set; }

    /// <summary>
    /// Sets whether to enable lighting.
    /// </summary>
    /// <param name="enableLighting">The enable lighting flag.</param>
    public void SetEnableLighting([MarshalAs(UnmanagedType.VariantBool)] bool enableLighting)
    {
      EnableLighting = enableLighting;
    }

    /// <summary>
    /// Gets the flag of whether to enable lighting.
    /// </summary>
    /// <value>The enable lighting flag.</value>
    public bool EnableLighting { get; private set; }

    /// <summary>
    /// Sets the color of the ambient light.
    /// </summary>
    /// <param name="red">The red.</param>
    /// <param name="green">The green.</param>
    /// <param name="blue">The blue.</param>
    /// <param name="alpha">The alpha.</param>
    public void SetAmbientLightColor(byte red, byte green, byte blue, byte alpha)
    {
      AmbientLightColor = new Mathcad14RgbaColor(red, green, blue, alpha);
    }

    /// <summary>
    /// Gets the color of the ambient light.
    /// </summary>
    /// <value>The color of the ambient light.</value>
    public Mathcad14RgbaColor AmbientLightColor { get; private set; }
  }
}
