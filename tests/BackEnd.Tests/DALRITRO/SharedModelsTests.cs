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
        public void InternalEmailNumbersReadTheirValuesFromTheResource()
        {
            Assert.Equal("GP178,GP177", InternalEmailNumbers.AccountDeletionRequest);
            Assert.Equal("GP172", InternalEmailNumbers.AccountFeatureUpgrade);
        }

        [Fact]
        public void MessageBusValidationKeepsTheFirstTypeOfAKey()
        {
            var types = new ConcurrentDictionary<string, Type>();
            MessageBusValidation.CheckType<string>(types, "updates", "push");
            MessageBusValidation.CheckType<string>(types, "updates", "pop");
            var error = Assert.Throws<MessageBusTypeException>(() => MessageBusValidation.CheckType<object>(types, "updates", "pop"));
            Assert.Equal("Attempt to pop element(s) of type System.Object for a message bus of type System.String (key = \"updates\").", error.Message);

            var bus = new NoMessageBus();
            bus.Push("updates", "x");
            Assert.Null(bus.BlockingPop<string>("updates", TimeSpan.FromSeconds(5)));
        }

        [Fact]
        public void NewMessagesAreVisibleAtOnceAndStampedWhenMade()
        {
            var message = new QueueMessage<string>("hello");
            Assert.Equal(SqlDateTime.MinValue.Value, message.VisibleWhen);
            Assert.NotEqual(Guid.Empty, message.Id);

            var before = DateTime.UtcNow;
            var worker = new ApplicationWorkerMessage { MessageType = ApplicationWorkerMessageType.PackExpiry };
            Assert.Equal("", worker.BlobData);
            Assert.InRange(worker.CreatedAt, before, DateTime.UtcNow);
            Assert.Equal(3, (int)worker.MessageType);
        }
    }
}
