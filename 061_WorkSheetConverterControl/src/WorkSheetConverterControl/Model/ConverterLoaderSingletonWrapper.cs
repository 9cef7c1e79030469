/*
 * Holds one shared converter loader, built on first access from a resource dictionary in this
 * assembly and returned on every later access; the private constructor means the class is never
 * instantiated.
 */
using ConverterLoader;
using System;
using System.Windows;

namespace WorkSheetConverterControl.Model
{
    public class ConverterLoaderSingletonWrapper
    {
        private static IConverterLoader _instance;

        private ConverterLoaderSingletonWrapper()
        {
        }

        public static IConverterLoader Instance
        {
            get
            {
                _instance ??= new XmcdToMcdxConverter(new ResourceDictionary() { Source = new Uri("pack://application:,,,/WorkSheetConverterControl;component/Model/Resources.xaml") });

                return _instance;
            }
        }
    }
}
