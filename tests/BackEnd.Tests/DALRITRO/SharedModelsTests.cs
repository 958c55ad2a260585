using System;
using System.Collections.Concurrent;
using System.Data.SqlTypes;
using DALRITRO.SharedModels;
using DALRITRO.SharedModels.Contracts.MessageBus;
using DALRITRO.SharedModels.Contracts.Queues;
using DALRITRO.SharedModels.Properties;
using Xunit;

namespace BackEnd.Tests.DALRITROLibs
{
    public class SharedModelsTests
    {
        [Fact]
        public void MessageBusValidationKeepsTheFirstTypeOfAKey()
        {
            var types = new ConcurrentDictionary<string, Type>();
            // The first call records string as the type of "updates"; repeating it with the same
            // type passes for any operation name.
            MessageBusValidation.CheckType<string>(types, "updates", "push");
            MessageBusValidation.CheckType<string>(types, "updates", "pop");
            // Another type under the same key throws, and the message names the operation, both
            // types and the key.
            var error = Assert.Throws<MessageBusTypeException>(() => MessageBusValidation.CheckType<object>(types, "updates", "pop"));
            Assert.Equal("Attempt to pop element(s) of type System.Object for a message bus of type System.String (key = \"updates\").", error.Message);

            var bus = new NoMessageBus();
            bus.Push("updates", "x");
            // NoMessageBus keeps nothing that is pushed, so a pop on the same key returns null.
            Assert.Null(bus.BlockingPop<string>("updates", TimeSpan.FromSeconds(5)));
        }
    }
}
