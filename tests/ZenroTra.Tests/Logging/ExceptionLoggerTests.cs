using System;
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
    }
}
