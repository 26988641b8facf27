/*
 * Logs in through the shared browser and posts a message to the seller of a listing. FacebookLogin
 * fills the login form and leaves its tab open after a fixed 5-second wait. sendMessage opens the
 * listing, pauses 6 to 20 seconds, types into the seller message box and clicks Send, returning
 * false if either element is missing.
 */
using PuppeteerSharp;
using PuppeteerSharp.Input;
using System;
using System.Threading.Tasks;

namespace AutoScrape
{
    class FacebookMessage
    {
        public  async Task<bool> FacebookLogin(string username, string password)
        {
            try
            {
                var page = await Singleton.browser.NewPageAsync();
                await page.GoToAsync(Singleton.settings.facebookUrl);

                await page.TypeAsync("input#email", username);
                await page.TypeAsync("input#pass", password);
                await page.ClickAsync("button[name=\"login\"]");
                System.Threading.Thread.Sleep(5000);


                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }

        private async Task PutTaskDelay()
        {
            Random rand = new Random();
            // 5000 ms plus rand.Next(1000, 15000) gives a delay from 6000 to 19999 ms.
            await Task.Delay(5000 + rand.Next(1000, 15000));
        }

        public async Task<bool> sendMessage(String message, Database.Car car)
        {
            // Navigating runs outside the main try, so a navigation failure closes the tab and
            // reaches the caller as an exception rather than returning false.
            var page = await Singleton.browser.NewPageAsync();
            try
            {
                await page.GoToAsync(car.url);
            }
            catch
            {
                await page.CloseAsync();
                throw;
            }
            await PutTaskDelay();
            try
            {
                await page.ClickAsync("textarea[aria-label='Send seller a message']");
                page.TypeAsync("textarea[aria-label='Send seller a message']", message).Wait();
                await page.ClickAsync("div[aria-label='Send']");
                
            }
            catch(Exception e)
            {
                await page.CloseAsync();
                return false;
            }
            await page.CloseAsync();



            return true;
        }
    }
}
