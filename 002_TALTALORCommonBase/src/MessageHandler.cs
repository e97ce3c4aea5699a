/*
 * Gives a static slot for a WPF window, which is null until assigned.
 */
using System.Windows;

namespace TALTALOR.Common.Base
{
    public static class MessageHandler 
    { 
          
        public static  Window MainWindow;
    }
}
