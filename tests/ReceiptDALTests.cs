/*
 * Tests ReceiptDAL and how each receipt moves a customer's balance. A receipt lowers the balance
 * by its amount, an edit shifts it by the difference or moves the whole amount to another
 * customer, and a delete puts it back. The constructor creates the customers Asha and Ravi, and
 * Receipt builds a receipt dated 2024-06-01 with payment type 1.
 */
using System;
using System.Linq;
using BillerLite.DAL.Customer;
using BillerLite.DAL.Receipt;
using BillerLite.Model;
using Xunit;

namespace BillerLite.DAL.Tests
{
    public class ReceiptDALTests : TestDatabase
    {
        readonly ReceiptDAL dal = new ReceiptDAL();
        readonly CustomerDAL customers = new CustomerDAL();
        readonly long asha, ravi;

        public ReceiptDALTests()
        {
            asha = customers.SaveNewRecord(new tblCustomer { CustomerName = "Asha", CityID = 1 }).PrimeKeyValue;
            ravi = customers.SaveNewRecord(new tblCustomer { CustomerName = "Ravi", CityID = 1 }).PrimeKeyValue;
        }

        static tblReceipt Receipt(long receiptNo, long customerID, decimal amount)
        {
            return new tblReceipt { ReceiptNo = receiptNo, ReceiptDate = new DateTime(2024, 6, 1), CustomerID = customerID, Amount = amount, PaymentType = 1 };
        }

        [Fact]
        public void SavesFindsListsAndDeletesAReceiptMovingTheBalance()
        {
            var saved = dal.SaveNewRecord(Receipt(1, asha, 300));
            Assert.Equal(eExecutionResult.Success, saved.ExecutionResult);
            // A receipt of 300 against a zero balance gives -300.
            Assert.Equal(-300, customers.GetCustomerBalance(asha));
            Assert.Equal(300, dal.FindSaveModelByPrimeKey(saved.PrimeKeyValue).Amount);
            var row = dal.GetEditList().Single();
            Assert.Equal(("Asha", 300m), (row.CustomerName, row.Amount));
            // The next receipt number is one more than the only saved number, 1.
            Assert.Equal(2, dal.GetNextReceiptNo());

            Assert.Equal(eExecutionResult.Success, dal.DeleteRecord(saved.PrimeKeyValue).ExecutionResult);
            Assert.Equal(0, customers.GetCustomerBalance(asha));
            Assert.Empty(dal.GetEditList());
        }

        [Fact]
        public void EditMovesTheBalanceByTheDifferenceOrBetweenCustomers()
        {
            long receiptID = dal.SaveNewRecord(Receipt(1, asha, 300)).PrimeKeyValue;
            var edit = dal.FindSaveModelByPrimeKey(receiptID);
            edit.Amount = 450;
            // Raising the amount from 300 to 450 moves the balance by the difference of 150, down
            // to -450.
            Assert.Equal(eExecutionResult.Success, dal.SaveNewRecord(edit).ExecutionResult);
            Assert.Equal(-450, customers.GetCustomerBalance(asha));

            edit = dal.FindSaveModelByPrimeKey(receiptID);
            edit.CustomerID = ravi;
            edit.Amount = 200;
            // Moving the receipt to Ravi with amount 200 gives the 450 back to Asha, bringing her
            // to 0, and takes 200 from Ravi.
            Assert.Equal(eExecutionResult.Success, dal.SaveNewRecord(edit).ExecutionResult);
            Assert.Equal(0, customers.GetCustomerBalance(asha));
            Assert.Equal(-200, customers.GetCustomerBalance(ravi));
        }

        [Fact]
        public void RefusesABlankOrDuplicateNumber()
        {
            dal.SaveNewRecord(Receipt(1, asha, 300));
            // Receipt number 0 counts as blank. Reusing number 1 is refused with the message below
            // even for another customer, and the refused save leaves Ravi's balance at 0.
            Assert.Equal(eExecutionResult.ValidationError, dal.SaveNewRecord(Receipt(0, asha, 10)).ExecutionResult);
            var duplicate = dal.SaveNewRecord(Receipt(1, ravi, 10));
            Assert.Equal("Can not accept duplicate value. The Receipt No. is already exists.", duplicate.ValidationError);
            Assert.Equal(0, customers.GetCustomerBalance(ravi));
        }
    }
}
