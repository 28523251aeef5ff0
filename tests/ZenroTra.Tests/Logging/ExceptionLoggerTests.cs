using System;
using System.Linq;
using System.Web.Services.Protocols;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Core;
using Xunit;

namespace ZenroTra.Tests.Logging
{
    public class ExceptionLoggerTests
    {
        [Fact]
        public void LogError_WritesClassMethodAndMessageThroughLog4net()
        {
            var objAppender = new MemoryAppender();
            BasicConfigurator.Configure(LogManager.GetRepository(typeof(ExceptionLoggerTests).Assembly), objAppender);

            var objLogger = new Logger.ExceptionLogger("LoggerTest");
            objLogger.LogError("ClassA", "MethodB", new InvalidOperationException("boom"));

            LoggingEvent[] arrEvents = objAppender.GetEvents();
            Assert.Contains(arrEvents, e => e.Level == Level.Error && e.RenderedMessage.Contains("ClassA")
                && e.RenderedMessage.Contains("MethodB") && e.RenderedMessage.Contains("boom"));
        }

        [Fact]
        public void SoapFaultWithoutDetailIsLoggedWithMessageAndStackTrace()
        {
            var objAppender = new MemoryAppender();
            BasicConfigurator.Configure(LogManager.GetRepository(typeof(ExceptionLoggerTests).Assembly), objAppender);
            var objLogger = new Logger.ExceptionLogger("LoggerSoapTest");
            var objFault = new SoapException("fault", System.Xml.XmlQualifiedName.Empty);

            Assert.Contains("fault", objLogger.LogError("ClassA", "Error", objFault));
            Assert.Contains("fault", objLogger.LogDebug("ClassA", "Debug", objFault));
            objLogger.LogFatal("ClassA", "Fatal", objFault);

            LoggingEvent[] arrEvents = objAppender.GetEvents().Where(e => e.LoggerName == "LoggerSoapTest").ToArray();
            Assert.Contains(arrEvents, e => e.Level == Level.Fatal && e.RenderedMessage.Contains("Fatal() : "));
            Assert.Equal(3, arrEvents.Count(e => e.RenderedMessage.StartsWith("Stack Strace :: ")));
        }
    }
}
