/*
 * Saves and restores a NavigatorBase target as a flat binary stream with BinaryFormatter, using
 * the target itself as the serialization surrogate for its own type.
 */
using System;
using System.IO;

using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace Analog.Data.Persistor
{
  public class FlatBinary: PersistorBase
  {
    public FlatBinary() : base() {}
    public FlatBinary(object target) : base(target) 
    {
      _extension = "bin";
    }

    /// <summary>
    /// Both Save and Recall call this first, so any other target type fails with an exception
    /// before the stream is touched.
    /// </summary>
    private NavigatorBase GetNavigator()
    {
      if (!(_target is NavigatorBase)) throw new Exception("Can't serialize or deserialize a non NavigatorBase target");
      return (NavigatorBase)_target;
    }

    public override void Save(Stream stream, StreamingContext context) 
    {
      NavigatorBase source = GetNavigator();
      SurrogateSelector ss = new SurrogateSelector();
      // The navigator is registered as surrogate for its own type, so it decides what data is
      // written.
      ss.AddSurrogate(source.GetType(), context, source);

      BinaryFormatter formatter = new BinaryFormatter(ss, context);
      formatter.Serialize(stream, source);
    }

    public override void Recall(Stream stream, StreamingContext context) 
    {
      NavigatorBase target = GetNavigator();
      SurrogateSelector ss = new SurrogateSelector();
      ss.AddSurrogate(target.GetType(), context, target);

      BinaryFormatter formatter = new BinaryFormatter(ss, context);
      // The returned object is discarded, so any restored state must come through the target
      // acting as surrogate.
      formatter.Deserialize(stream);
    }
  }
}
