/*
 * Carries a list of IPage objects as event data; only the constructor sets it.
 */
using System;
using System.Collections.Generic;
using Fenvovia.Reporting.Contracts;

namespace Fenvovia.Reporting
{
    public class DeclarationCreatedEventArgs : EventArgs
    {
        public List<IPage> Pages { get; private set; }

        public DeclarationCreatedEventArgs(List<IPage> pages)
        {
            Pages = pages;
        }
    }
}
