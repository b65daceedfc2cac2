/*
 * While the model is not running, this command sends the channel settings and then starts
 * streaming.
 */
using System;

namespace Streaming
{
	internal class StartStreamingCommand : IExecutableCommand
	{
		private StreamingModel model;

		public StartStreamingCommand(StreamingModel model)
		{
			if (model == null)
			{
				throw new ArgumentNullException();
			}
			this.model = model;
		}

		public bool CanExecute()
		{
			return !model.IsRunning;
		}

		public void Execute()
		{
			model.SendChannelSettings();
			model.StartStreaming();

		}
	}
}
