// PureMVC (part written beside the tree's interfaces): a command that runs its sub-commands in the
// order they were added, a new instance of each, all with the same notification.
using System;
using System.Collections.Generic;
using PureMVC.Interfaces;

namespace PureMVC.Patterns
{
	public class MacroCommand : Notifier, ICommand
	{
		private readonly List<Type> m_subCommands = new List<Type>();

		public MacroCommand()
		{
			InitializeMacroCommand();
		}

		/// <summary>
		/// Subclasses add their sub-commands here with <see cref="AddSubCommand"/>.
		/// </summary>
		protected virtual void InitializeMacroCommand()
		{
		}

		protected void AddSubCommand(Type commandType)
		{
			if (commandType == null)
				throw new ArgumentNullException("commandType");
			m_subCommands.Add(commandType);
		}

		public void Execute(INotification notification)
		{
			foreach (Type commandType in m_subCommands.ToArray())
			{
				ICommand command = (ICommand)Activator.CreateInstance(commandType);
				command.Execute(notification);
			}
		}
	}
}
