using System.IO;
using MCDXConverter12;
using Valbeza.PersistentDataObjects;
using Xunit;

namespace Converter.Tests
{
    public class ConverterTests
    {
        // The converter program answers 2 when it is not started by COM.
        [Fact]
        public void ProgramWithoutEmbeddingReturnsTwo()
        {
            Assert.Equal(2, Program.Main(new string[0]));
            Assert.Equal(2, Program.Main(new[] { "/Other" }));
        }

        // What ends every conversion: the temporary files handed over are deleted, read-only ones
        // too, and the causes that would stop the next package from being written are forgotten.
        [Fact]
        public void ReleaseDeletesTemporaryFilesAndForgetsAbortCauses()
        {
            var image = Path.GetTempFileName();
            var readOnly = Path.GetTempFileName();
            File.SetAttributes(readOnly, FileAttributes.ReadOnly);
            McdxConverterHelper.TemporaryFileCollector.AddTemporaryFilesPaths(new[] { image, null, "" });
            McdxConverterHelper.TemporaryFileCollector.AddTemporaryFilePath(readOnly, 7);
            McdxConverterHelper.AbortConversionHelper.ReportOnConversionTermination(MC14ConversionAnnotationType.UnsupportedComponent);
            Assert.True(McdxConverterHelper.AbortConversionHelper.ConversionShouldBeAborted);
            Assert.Equal(readOnly, McdxConverterHelper.TemporaryFileCollector.RegionsImages[7]);

            McdxConverterHelper.Release();

            Assert.False(File.Exists(image));
            Assert.False(File.Exists(readOnly));
            Assert.Empty(McdxConverterHelper.TemporaryFileCollector.RegionsImages);
            Assert.False(McdxConverterHelper.AbortConversionHelper.ConversionShouldBeAborted);
        }
    }
}
